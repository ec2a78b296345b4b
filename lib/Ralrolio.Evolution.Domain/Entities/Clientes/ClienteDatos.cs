/*
 * Groups a client's classifications: chain, free classifier, department, group, billing period,
 * route and subgroup. Each one is a company-owned code and description.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class ClienteDatos : Entity
    {
        public CadenaCliente Cadena { get; set; }
        public ClasificadorLibreCliente ClasificadorLibre { get; set; }
        public Departamento Departamento { get; set; }
        public GrupoCliente Grupo { get; set; }
        public PeriodoFacturacion PeriodoFacturacion { get; set; }
        public RutaCliente Ruta { get; set; }
        public SubgrupoCliente Subgrupo { get; set; }
    }
}
