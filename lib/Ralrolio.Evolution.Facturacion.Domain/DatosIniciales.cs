/*
 * Seeds the reference rows with one SaveOrUpdate per row: a "Pendiente" state with Codigo "1" for
 * each sales and purchase state type, the EUR currency, the IVA and IGIC taxes, and three
 * TipoMovimientoStock kinds.
 */
using Ralrolio.Core.Domain;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Facturacion.Domain
{
    /// <summary>
    /// The rows the module reads by a fixed id or code, saved in id order into a new database.
    /// </summary>
    public static class DatosIniciales
    {
        /// <summary>
        /// No row is looked up first, so repeated calls store each row again wherever the
        /// repository gives a new id to every new object, as the in-memory store does.
        /// </summary>
        public static void Cargar(IRepositoryFactory repositoryFactory)
        {
            // Call order fixes the ids. With ids numbered per type from an empty store, each state
            // type's Pendiente gets id 1.
            repositoryFactory.SaveOrUpdate(new EstadoOferta { Codigo = "1", Descripcion = "Pendiente" });
            repositoryFactory.SaveOrUpdate(new EstadoPedido { Codigo = "1", Descripcion = "Pendiente" });
            repositoryFactory.SaveOrUpdate(new EstadoAlbaran { Codigo = "1", Descripcion = "Pendiente" });
            repositoryFactory.SaveOrUpdate(new EstadoFactura { Codigo = "1", Descripcion = "Pendiente" });
            repositoryFactory.SaveOrUpdate(new EstadoPedidoCompra { Codigo = "1", Descripcion = "Pendiente" });
            repositoryFactory.SaveOrUpdate(new EstadoRecepcionCompra { Codigo = "1", Descripcion = "Pendiente" });
            repositoryFactory.SaveOrUpdate(new EstadoFacturaCompra { Codigo = "1", Descripcion = "Pendiente" });
            repositoryFactory.SaveOrUpdate(new Moneda { Codigo = "EUR", Descripcion = "Euro" });
            // IVA is saved before IGIC, so from an empty store IVA gets Impuesto id 1 and IGIC
            // gets id 2.
            repositoryFactory.SaveOrUpdate(new Impuesto { Codigo = "IVA", Descripcion = "IVA" });
            repositoryFactory.SaveOrUpdate(new Impuesto { Codigo = "IGIC", Descripcion = "IGIC" });
            // Entrada, Salida and Traspaso get ids 1, 2 and 3, matching their codes only if no
            // TipoMovimientoStock was stored before.
            repositoryFactory.SaveOrUpdate(new TipoMovimientoStock { Codigo = "1", Descripcion = "Entrada" });
            repositoryFactory.SaveOrUpdate(new TipoMovimientoStock { Codigo = "2", Descripcion = "Salida" });
            repositoryFactory.SaveOrUpdate(new TipoMovimientoStock { Codigo = "3", Descripcion = "Traspaso" });
        }
    }
}
