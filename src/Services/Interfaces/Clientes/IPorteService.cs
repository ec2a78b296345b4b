/*
 * Declares the PorteDto service contract: the IBaseService operations plus one bool check for
 * associated references. Unlike its sibling services, it offers no per-empresa list.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;


namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes
{
    public interface IPorteService : IBaseService<PorteDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        bool TieneReferenciasAsociadas(PorteDto dto);
    }
}
