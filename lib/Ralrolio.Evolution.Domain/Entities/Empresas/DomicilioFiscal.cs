/*
 * A company's fiscal address record, which stores just a telephone.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Empresas
{
    public class DomicilioFiscal : Entity
    {
        public string Telefono { get; set; }
    }
}
