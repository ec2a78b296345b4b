/*
 * A tax-rate entity. LineaCicloOPF.IVAUsado returns its Porcentaje when a line has an IGIC but no
 * IVA.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Maestros
{
    public class IGIC : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public double Porcentaje { get; set; }
    }
}
