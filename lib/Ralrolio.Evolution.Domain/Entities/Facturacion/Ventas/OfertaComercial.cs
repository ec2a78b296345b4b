/*
 * Extends CicloOPF with the offer's state and lines, a self-referencing list of OfertaComercial
 * revisions, and the PedidoComercial it links to.
 */
using System.Collections.Generic;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class OfertaComercial : CicloOPF
    {
        public EstadoOferta Estado { get; set; }
        public IList<LineaOferta> Lineas { get; set; }
        public IList<OfertaComercial> Revisiones { get; set; }
        public PedidoComercial Pedido { get; set; }
    }
}
