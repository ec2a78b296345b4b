/*
 * A sales invoice: the shared header plus state, typed invoice lines starting empty, and an
 * optional delivery date.
 */
using System;
using System.Collections.ObjectModel;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    public class FacturaComercialDto : CicloOPFDto
    {
        public EstadoFacturaDto Estado { get; set; }
        public ObservableCollection<LineaFacturaDto> Lineas { get; set; } = new ObservableCollection<LineaFacturaDto>();
        public DateTime? FechaEntregaFactura { get; set; }
    }
}
