using System.Linq;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Domain.Factories.Empresas;
using Ralrolio.Evolution.Facturacion.Application.Authorization;
using Ralrolio.Evolution.Facturacion.Domain;
using Ralrolio.Stubs;

namespace Ralrolio.Evolution.Facturacion.Tests
{
    /// <summary>
    /// The caller's part, as the example does it: a new store holding the seed rows, the signed-in
    /// role and the type adapter. The services are made by hand from these.
    /// </summary>
    public class Escenario
    {
        public Escenario()
            : this(FacturacionMaestrosPermissions.Permissions.Concat(FacturacionAmbitPermissions.Permissions).Select(p => p.Name).ToArray())
        {
        }

        public Escenario(params string[] permisos)
        {
            Store = new InMemoryRepositoryFactory();
            DatosIniciales.Cargar(Store);
            Autorizacion = new AuthorizationManagerStandIn(permisos);
        }

        public InMemoryRepositoryFactory Store { get; private set; }
        public AuthorizationManagerStandIn Autorizacion { get; private set; }
        public ITypeAdapter Adapter { get; } = new MapsterTypeAdapter();

        public EmpresaDto NuevaEmpresa(string codigo)
        {
            var empresa = EmpresaFactory.CreateEmpresa();
            empresa.Codigo = codigo;
            empresa.NombreEmpresa = "Empresa " + codigo;
            Store.SaveOrUpdate(empresa);
            return empresa.ProjectedAs<EmpresaDto>(Adapter);
        }
    }
}
