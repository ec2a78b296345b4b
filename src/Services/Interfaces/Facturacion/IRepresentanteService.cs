/*
 * Declares the service contract for RepresentanteComercialDto records on top of IBaseService. It
 * adds a per-empresa list and creation of a new DTO for a chosen EmpresaDto.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;

using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Facturacion
{
    public interface IRepresentanteService : IBaseService<RepresentanteComercialDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        IList<RepresentanteComercialDto> GetAllRepresentanteByEmpresa(EmpresaDto empresa);
        RepresentanteComercialDto NewDto(EmpresaDto selectedEmpresa);
    }
}
