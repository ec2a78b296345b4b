using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Empresas
{
    /// <summary>
    /// A company's fiscal year; Descripcion holds the year, such as "2026".
    /// </summary>
    public class EjercicioFiscal : Entity
    {
        public string Descripcion { get; set; }
        public bool TieneIVA { get; set; }
        public bool TieneIGIC { get; set; }
    }
}
