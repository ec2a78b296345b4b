/*
 * Declares the service contract for TipoNotaDto records on top of IBaseService. It adds a bool
 * check for associated references on a DTO and a list of the records of one EmpresaDto.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;

using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes
{
    public interface ITipoNotaService : IBaseService<TipoNotaDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        bool TieneReferenciasAsociadas(TipoNotaDto dto);
        IList<TipoNotaDto> GetAllTipoNotaByEmpresa(EmpresaDto empresa);
    }
}
