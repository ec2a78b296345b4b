/*
 * Plain dto with code, description, owning company and province as nested dtos, but the town only
 * as a nullable PoblacionId.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Maestros;

namespace Ralrolio.Evolution.Application.Dto.Clientes
{
    public class AgenciaTransporteDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public EmpresaDto Empresa { get; set; }
        public int? PoblacionId { get; set; }
        public ProvinciaDto Provincia { get; set; }
    }
}
