using System.Collections.Generic;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Evolution.Application.Dto.Maestros;

namespace Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Compras
{
    /// <summary>
    /// What the order, receipt and invoice services share: numbering, the lookups of a document's
    /// screen and the removal of a document's lines and notes.
    /// </summary>
    public interface ICicloCompraService<TDto, TListDto>
    {
        /// <summary>
        /// The highest numeric code of the company and series, plus one.
        /// </summary>
        int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie);

        /// <summary>
        /// Deletes the lines and notes of the document with this id, of the service's own type.
        /// </summary>
        void DeleteReferencias(int id);

        IList<EstadoCicloCompraDto> GetEstados();

        IList<TipoNotaDto> GetTiposNota(EmpresaDto empresa);

        IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa);

        MonedaDto GetMonedaPorDefecto(EmpresaDto empresa);
    }
}
