/*
 * Purchase document dtos carry their header references as nested dtos; the services read only each
 * reference's id and load the entity from it, clearing the reference when the nested dto is null.
 */
using System;
using System.Collections.ObjectModel;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Maestros;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Compras
{
    /// <summary>
    /// What the order, receipt and invoice dtos share: the header, the lines and the notes.
    /// </summary>
    public abstract class CicloCompraDto : BaseDto
    {
        public string Codigo { get; set; }
        public EmpresaDto Empresa { get; set; }
        public SerieComercialDto SerieComercial { get; set; }
        public ProveedorDto Proveedor { get; set; }
        public AlmacenDto AlmacenDestino { get; set; }
        public MonedaDto Moneda { get; set; }
        public EstadoCicloCompraDto Estado { get; set; }
        public DateTime? FechaRecepcionPrevista { get; set; }
        public DateTime? FechaRecepcionConfirmada { get; set; }
        public DateTime? FechaRecepcionReal { get; set; }
        /// <summary>
        /// Starts empty so a new document can take lines at once; on save each line that keeps its
        /// id updates the stored line, and any line missing here is dropped from the entity.
        /// </summary>
        public ObservableCollection<LineaCicloCompraDto> Lineas { get; set; } = new ObservableCollection<LineaCicloCompraDto>();
        public ObservableCollection<NotaDto> Notas { get; set; } = new ObservableCollection<NotaDto>();
    }
}
