/*
 * A company's transport agency with a code and a description. Its town and province can be set
 * only through the two Assign methods.
 */
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class AgenciaTransporte : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public Empresa Empresa { get; set; }
        /// <summary>
        /// Private setter. AssignPoblacion stores whatever it is given, null included.
        /// </summary>
        public Poblacion Poblacion { get; private set; }
        public Provincia Provincia { get; private set; }

        public void AssignPoblacion(Poblacion poblacion)
        {
            Poblacion = poblacion;
        }

        public void AssignProvincia(Provincia provincia)
        {
            Provincia = provincia;
        }
    }
}
