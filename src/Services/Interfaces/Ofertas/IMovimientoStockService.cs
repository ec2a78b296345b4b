/*
 * Declares the stock-movement service over IBaseService with MovimientoStockDto and
 * MovimientoStockListDto. Unlike the other Ofertas services, it has no ICicloOPFService contract.
 * It adds lookups of articles, warehouses, packages and movement types.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Ofertas
{
    public interface IMovimientoStockService : IBaseService<MovimientoStockDto, MovimientoStockListDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        IList<MovimientoStockListDto> GetAllMovimientosStockByEmpresa(EmpresaDto Empresa);
        IList<ArticuloDto> GetArticulos(EmpresaDto empresa);
        /// <summary>
        /// Keyed on an AlmacenDto rather than on an empresa.
        /// </summary>
        IList<PaqueteArticuloDto> GetPaqueteArticulos(AlmacenDto almacenDto);
        IList<AlmacenDto> GetAlmacenes(EmpresaDto empresa);
        IList<TipoMovimientoStockDto> GetTiposMovimientoStock();
        /// <summary>
        /// The returned code is an int scoped by EmpresaDto.
        /// </summary>
        int GetNextCodigo(EmpresaDto empresa);
    }
}
