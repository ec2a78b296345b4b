/*
 * A footer withholding entry that declares nothing beyond what it inherits from Entity.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    public class PieLineaRetencion : Entity
    {
    }
}
