/*
 * Holds only a code, a description and the owning company's EmpresaDto.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Empresas;

namespace Ralrolio.Evolution.Application.Dto.Clientes
{
    public class DepartamentoDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public EmpresaDto Empresa { get; set; }
    }
}
