/*
 * Code, name and nested company, town and province dtos; unlike AgenciaTransporteDto, the town
 * arrives as a full PoblacionDto rather than an id.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Maestros;

namespace Ralrolio.Evolution.Application.Dto.Clientes
{
    public class RepresentanteComercialDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public EmpresaDto Empresa { get; set; }
        public PoblacionDto Poblacion { get; set; }
        public ProvinciaDto Provincia { get; set; }
    }
}
