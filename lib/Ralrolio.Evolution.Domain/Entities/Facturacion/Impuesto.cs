/*
 * A tax with a code and a description, linked from SerieComercial.Impuesto.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion
{
    public class Impuesto : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
