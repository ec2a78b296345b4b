using System;
using System.Collections.ObjectModel;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class PedidoComercialDto : CicloOPFDto
    {
        public EstadoPedidoDto Estado { get; set; }
        public ObservableCollection<LineaPedidoDto> Lineas { get; set; } = new ObservableCollection<LineaPedidoDto>();
        public DateTime? FechaExpedicion { get; set; }

        /// <summary>
        /// On save, turn the order into a delivery note.
        /// </summary>
        public bool CrearAlbaran { get; set; }
    }
}
