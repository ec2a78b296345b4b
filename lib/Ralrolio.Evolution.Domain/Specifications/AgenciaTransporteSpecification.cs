/*
 * Builds a DirectSpecification whose predicate compares each agency's Empresa.Id with empresaId,
 * which selects one company's transport agencies.
 */
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Specifications
{
    public static class AgenciaTransporteSpecification
    {
        public static ISpecification<AgenciaTransporte> GetAllAgenciasTransporteByEmpresa(int empresaId)
        {
            return new DirectSpecification<AgenciaTransporte>(x => x.Empresa.Id == empresaId);
        }
    }
}
