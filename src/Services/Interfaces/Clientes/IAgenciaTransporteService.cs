/*
 * Declares the service contract for AgenciaTransporteDto records. IBaseService supplies the
 * generic operations, and two more members list the records of one EmpresaDto and create a new DTO
 * for a chosen EmpresaDto.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;

using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes
{
    public interface IAgenciaTransporteService : IBaseService<AgenciaTransporteDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        IList<AgenciaTransporteDto> GetAllAgenciasTransporteByEmpresa(EmpresaDto empresa);
        AgenciaTransporteDto NewDto(EmpresaDto selectedEmpresa);
    }
}
