using System.Collections.ObjectModel;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class OfertaComercialDto : CicloOPFDto
    {
        public EstadoOfertaDto Estado { get; set; }
        public ObservableCollection<LineaOfertaDto> Lineas { get; set; } = new ObservableCollection<LineaOfertaDto>();

        /// <summary>
        /// On save, keep a copy of the offer among its revisions.
        /// </summary>
        public bool GenerarRevision { get; set; }

        /// <summary>
        /// On save, turn the offer into an order.
        /// </summary>
        public bool CrearPedido { get; set; }
    }
}
