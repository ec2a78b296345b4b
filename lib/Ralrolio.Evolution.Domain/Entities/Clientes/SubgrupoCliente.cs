/*
 * A client subgroup of one company: a code and description referenced from ClienteDatos.
 */
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Empresas;

namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class SubgrupoCliente : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public Empresa Empresa { get; set; }
    }
}
