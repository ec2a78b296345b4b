/*
 * Shared base of LineaOferta, LineaPedido, LineaAlbaran and LineaFactura, carrying the article,
 * the warehouse it leaves from, quantity, price, tax and up to three representatives. Importe and
 * IVAUsado are computed from the stored values on every read, so they cannot be set and always
 * follow later edits.
 */
using System.Collections.Generic;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    /// <summary>
    /// What every sales document line carries.
    /// </summary>
    public abstract class LineaCicloOPF : Entity
    {
        public Articulo Articulo { get; set; }
        public string DescripcionArticulo { get; set; }
        public Almacen AlmacenSalida { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }
        public IVA IVA { get; set; }
        public IGIC IGIC { get; set; }
        public RepresentanteComercial Representante1 { get; set; }
        public RepresentanteComercial Representante2 { get; set; }
        public RepresentanteComercial Representante3 { get; set; }
        /// <summary>
        /// Each line factory starts this as an empty list, so lines built there can take notes
        /// without a null check.
        /// </summary>
        public IList<Nota> Notas { get; set; }

        /// <summary>
        /// This is the line amount with no tax applied. For example, Cantidad 3 and Precio 12.5
        /// give 37.5.
        /// </summary>
        public double Importe => Cantidad * Precio;

        /// <summary>
        /// The line's tax rate: its IVA's percentage, else its IGIC's, else 0.
        /// </summary>
        public double IVAUsado => IVA != null ? IVA.Porcentaje : IGIC != null ? IGIC.Porcentaje : 0;
    }
}
