/*
 * A supplier: a Tercero with code, name and supplier type.
 */
namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class Proveedor : Tercero
    {
        public TipoProveedor TipoProveedor { get; set; }
    }
}
