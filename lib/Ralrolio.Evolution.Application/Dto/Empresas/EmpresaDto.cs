using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Empresas
{
    public class EmpresaDto : BaseDto
    {
        public string Codigo { get; set; }
        public string NombreEmpresa { get; set; }
        public string NifCif { get; set; }
    }
}
