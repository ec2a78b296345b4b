using System.Collections.Generic;
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
using Ralrolio.Evolution.Application.Dto.Maestros;

namespace Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Ventas
{
    /// <summary>
    /// What the sales document services (offer, order, delivery note, invoice) have in common.
    /// </summary>
    public interface ICicloOPFService<TDto, TListDto> : IBaseService<TDto, TListDto>
    {
        /// <summary>
        /// The footer of the document the dto describes, computed from its lines.
        /// </summary>
        PieCicloOPFDto CalculatePie(CicloOPFDto dto);

        MonedaDto GetMonedaPorDefecto(EmpresaDto empresa);

        SerieComercialDto GetSerieComercialByDefault(ClienteDto cliente, EmpresaDto empresa);

        /// <summary>
        /// The next free number of this kind of document in the company's series.
        /// </summary>
        int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie);

        IList<TipoNotaDto> GetTiposNota();

        IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa);
    }
}
