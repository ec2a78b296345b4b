/*
 * Declares the service contract for SubgrupoClienteDto records on top of IBaseService. It adds a
 * bool check for associated references on one DTO and a list of the records belonging to one
 * EmpresaDto.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;

using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes
{
    public interface ISubgrupoClienteService : IBaseService<SubgrupoClienteDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        bool TieneReferenciasAsociadas(SubgrupoClienteDto dto);
        IList<SubgrupoClienteDto> GetAllSubgrupoClienteByEmpresa(EmpresaDto empresa);
    }
}
