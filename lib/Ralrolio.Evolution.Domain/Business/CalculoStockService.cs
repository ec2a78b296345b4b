/*
 * Raises or lowers an article's quantity in a warehouse. Both public methods go through GetPaquete
 * to find or create the warehouse's package for the article, change its quantity, then save the
 * warehouse through the repository factory. Nothing happens when the article or the warehouse is
 * null, or when the article is not inventoriable.
 */
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Domain;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos;

namespace Ralrolio.Evolution.Domain.Business
{
    /// <summary>
    /// Keeps a warehouse's stock of each article in one PaqueteArticulo, made on its first entry.
    /// Only inventoriable articles move stock.
    /// </summary>
    public class CalculoStockService : ICalculoStockService
    {
        private readonly IRepositoryFactory _repositoryFactory;

        public CalculoStockService(IRepositoryFactory repositoryFactory)
        {
            _repositoryFactory = repositoryFactory;
        }

        public void EntradaDeStock(Articulo articulo, Almacen almacen, double cantidad, double precio)
        {
            var paquete = GetPaquete(articulo, almacen);
            if (paquete != null)
            {
                paquete.Cantidad += cantidad;
                // An entry replaces the stored price with the one just given, while an exit leaves
                // the price as it was.
                paquete.Precio = precio;
                _repositoryFactory.SaveOrUpdate(almacen);
            }
        }

        public void SalidaDeStock(Articulo articulo, Almacen almacen, double cantidad, double precio)
        {
            var paquete = GetPaquete(articulo, almacen);
            if (paquete != null)
            {
                // No floor is applied, so an exit larger than the stock leaves a negative
                // quantity: 5 - 8 = -3.
                paquete.Cantidad -= cantidad;
                _repositoryFactory.SaveOrUpdate(almacen);
            }
        }

        private static PaqueteArticulo GetPaquete(Articulo articulo, Almacen almacen)
        {
            if (articulo == null || almacen == null || !articulo.Inventariable)
            {
                return null;
            }
            if (almacen.PaquetesArticulos == null)
            {
                // A warehouse whose list was never set gets an empty one, so the lookup below has
                // something to search.
                almacen.PaquetesArticulos = new List<PaqueteArticulo>();
            }
            // Matches the same instance or an article with the same Id, so a separately loaded
            // copy of the article still finds its package.
            var paquete = almacen.PaquetesArticulos.FirstOrDefault(p => p.Articulo == articulo || p.Articulo.Id == articulo.Id);
            if (paquete == null)
            {
                // The first movement of an article creates its package at quantity 0 before the
                // change. An exit of 4 on an unseen article therefore leaves -4.
                paquete = new PaqueteArticulo { Articulo = articulo };
                almacen.PaquetesArticulos.Add(paquete);
            }
            return paquete;
        }
    }
}
