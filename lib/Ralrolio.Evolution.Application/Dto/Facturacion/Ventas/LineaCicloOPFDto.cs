/*
 * Sales line fields shared by the offer, order, delivery note and invoice lines.
 */
using System.Collections.ObjectModel;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Maestros;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    /// <summary>
    /// What every sales document line DTO carries.
    /// </summary>
    public abstract class LineaCicloOPFDto : BaseDto
    {
        public ArticuloDto Articulo { get; set; }
        public string DescripcionArticulo { get; set; }
        public AlmacenDto AlmacenSalida { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }
        /// <summary>
        /// The footer groups lines by tax rate: IVA wins when both are set, else IGIC, else 0
        /// percent, and a stored tax's rate overrides the percentage in this dto.
        /// </summary>
        public IVADto IVA { get; set; }
        public IGICDto IGIC { get; set; }
        public RepresentanteComercialDto Representante1 { get; set; }
        public RepresentanteComercialDto Representante2 { get; set; }
        public RepresentanteComercialDto Representante3 { get; set; }
        public ObservableCollection<NotaDto> Notas { get; set; } = new ObservableCollection<NotaDto>();

        /// <summary>
        /// Unrounded: 4 units at 2.5 give 10; rounding happens only on the footer's group sums.
        /// </summary>
        public double Importe => Cantidad * Precio;
    }
}
