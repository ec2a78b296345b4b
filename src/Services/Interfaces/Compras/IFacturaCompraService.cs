/*
 * Declares the purchase-invoice service. It combines the purchase-cycle contract
 * ICicloCompraService with IBaseService, both typed with FacturaCompraDto for single records and
 * FacturaCompraListDto for lists.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Compras;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Compras
{
    public interface IFacturaCompraService : ICicloCompraService<FacturaCompraDto, FacturaCompraListDto>, IBaseService<FacturaCompraDto, FacturaCompraListDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        /// <summary>
        /// Returns the list DTOs, not full FacturaCompraDto records, for one empresa.
        /// </summary>
        IList<FacturaCompraListDto> GetAllFacturasComprassByEmpresa(EmpresaDto empresa);
    }
}
