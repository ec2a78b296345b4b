/*
 * A sales representative of one company with code, name, town and province. Unlike
 * AgenciaTransporte, town and province here have public setters.
 */
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class RepresentanteComercial : Entity
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public Empresa Empresa { get; set; }
        public Poblacion Poblacion { get; set; }
        public Provincia Provincia { get; set; }
    }
}
