/*
 * An article of a company in a family. Only articles marked Inventariable change stock through
 * CalculoStockService.
 */
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Empresas;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion
{
    public class Articulo : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public Empresa Empresa { get; set; }
        public bool Inventariable { get; set; }
        public Familia Familia { get; set; }
    }
}
