/*
 * Declares the service contract for TipoClienteDto records on top of IBaseService. It adds a bool
 * check for associated references on a DTO and a list of the records belonging to one EmpresaDto.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;

using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes
{
    public interface ITipoClienteService : IBaseService<TipoClienteDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        bool TieneReferenciasAsociadas(TipoClienteDto dto);
        IList<TipoClienteDto> GetAllTipoClienteByEmpresa(EmpresaDto empresa);
    }
}
