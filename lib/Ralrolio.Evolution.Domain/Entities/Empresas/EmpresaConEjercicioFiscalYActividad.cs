/*
 * Pairs a company with a list of business activities in one stored entity.
 */
using System.Collections.Generic;
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Empresas
{
    public class EmpresaConEjercicioFiscalYActividad : Entity
    {
        public Empresa Empresa { get; set; }
        public IList<Actividad> Actividades { get; set; }
    }
}
