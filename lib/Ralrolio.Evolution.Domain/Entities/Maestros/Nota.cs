/*
 * A note's text plus its TipoNota. Sales lines and documents keep these in their Notas lists.
 */
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Clientes;

namespace Ralrolio.Evolution.Domain.Entities.Maestros
{
    public class Nota : Entity
    {
        public string Contenido { get; set; }
        public TipoNota Tipo { get; set; }
    }
}
