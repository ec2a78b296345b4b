using System;
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    /// <summary>
    /// An order row of a list: client and series as display text.
    /// </summary>
    public class PedidoComercialListDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Cliente { get; set; }
        public string SerieComercial { get; set; }
        public DateTime? FechaPedido { get; set; }
    }
}
