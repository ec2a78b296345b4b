/*
 * Data carrier for EfectoCicloOPF entities, linked to that type by the MapFrom attribute, holding
 * a code and a description.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Ofertas;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Ofertas
{
    [MapFrom(typeof(EfectoCicloOPF))]
    public class EfectoCicloOPFDto : BaseDto
    {
        private string _codigo;
        private string _descripcion;

        public EfectoCicloOPFDto() { }
        public string Codigo { get => _codigo; set => _codigo = value; }
        public string Descripcion { get => _descripcion; set => _descripcion = value; }

        /// <summary>
        /// Renders as "Codigo - Descripcion". string.Format writes a null argument as empty, so an
        /// unset object renders as " - ".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1}", Codigo, Descripcion);
        }
    }
}
