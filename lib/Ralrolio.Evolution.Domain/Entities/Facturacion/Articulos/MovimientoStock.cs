using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Empresas;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos
{
    /// <summary>
    /// A quantity of an article entering the destination warehouse (type "1"), leaving the origin
    /// (type "2") or moving from the origin to the destination (type "3").
    /// </summary>
    public class MovimientoStock : Entity
    {
        public string Codigo { get; set; }
        public Empresa Empresa { get; set; }
        public TipoMovimientoStock Tipo { get; set; }
        public Articulo Articulo { get; set; }
        public Almacen AlmacenOrigen { get; set; }
        public Almacen AlmacenDestino { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }
    }
}
