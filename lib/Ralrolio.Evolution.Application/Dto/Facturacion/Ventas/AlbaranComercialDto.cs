using System;
using System.Collections.ObjectModel;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class AlbaranComercialDto : CicloOPFDto
    {
        public EstadoAlbaranDto Estado { get; set; }
        public ObservableCollection<LineaAlbaranDto> Lineas { get; set; } = new ObservableCollection<LineaAlbaranDto>();
        public DateTime? FechaEntregaAlbaran { get; set; }

        /// <summary>
        /// On save, turn the delivery note into an invoice.
        /// </summary>
        public bool CrearFactura { get; set; }
    }
}
