/*
 * A company's warehouse. CalculoStockService creates its PaquetesArticulos list when it is null
 * and adds a package for each article it does not find there.
 */
using System.Collections.Generic;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion
{
    public class Almacen : Entity
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public Empresa Empresa { get; set; }
        public IList<PaqueteArticulo> PaquetesArticulos { get; set; }
    }
}
