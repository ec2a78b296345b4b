/*
 * Declares the service contract for CadenaClienteDto records. IBaseService supplies the generic
 * operations, and two more members list the records of one EmpresaDto and answer, as a bool,
 * whether a given DTO has associated references.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;

using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes
{
    public interface ICadenaClienteService : IBaseService<CadenaClienteDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        bool TieneReferenciasAsociadas(CadenaClienteDto dto);
        IList<CadenaClienteDto> GetAllCadenaClienteByEmpresa(EmpresaDto empresa);
    }
}
