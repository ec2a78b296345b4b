/*
 * Declares the service contract for PeriodoFacturacionDto records on top of IBaseService. It adds
 * a bool check for associated references on one DTO and a list of the records belonging to one
 * EmpresaDto.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;

using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes
{
    public interface IPeriodoFacturacionService : IBaseService<PeriodoFacturacionDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        bool TieneReferenciasAsociadas(PeriodoFacturacionDto dto);
        IList<PeriodoFacturacionDto> GetAllPeriodoFacturacionByEmpresa(EmpresaDto empresa);
    }
}
