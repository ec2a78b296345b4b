/*
 * A note type of one company. Its five independent flags mark whether it applies to suppliers,
 * offers, orders, delivery notes or invoices, and any combination may be set.
 */
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Empresas;

namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class TipoNota : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public Empresa Empresa { get; set; }
        public bool AplicarEnProveedor { get; set; }
        public bool AplicarEnOferta { get; set; }
        public bool AplicarEnPedido { get; set; }
        public bool AplicarEnAlbaran { get; set; }
        public bool AplicarEnFactura { get; set; }
    }
}
