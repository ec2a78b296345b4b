/*
 * Company dto with code, name, NifCif and an ObservableCollection of EjercicioFiscalDto, so bound
 * views see items added or removed; the collection stays null until assigned.
 */
using System.Collections.ObjectModel;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Empresas.EjerciciosFiscales;

namespace Ralrolio.Evolution.Application.Dto.Empresas
{
    public class EmpresaDto : BaseDto
    {
        public string Codigo { get; set; }
        public string NombreEmpresa { get; set; }
        public string NifCif { get; set; }
        public ObservableCollection<EjercicioFiscalDto> EjerciciosFiscales { get; set; }
    }
}
