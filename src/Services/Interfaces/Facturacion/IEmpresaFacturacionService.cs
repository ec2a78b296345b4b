/*
 * Declares the billing-side empresa service. It stacks the fiscal-year-and-activity, concrete
 * empresa, generic empresa and base contracts, all typed on the EmpresaFacturacion entity with its
 * DTO and list DTO. It adds lookups of taxes, currencies and empresas, and creation of a new
 * SerieComercialDto.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Evolution.Application.Services.Interfaces.Empresas;
using Ralrolio.Evolution.Facturacion.Application.Dto.Facturacion;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using Ralrolio.Evolution.Application.Services.Interfaces.Maestros;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Dto.Empresas;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Facturacion
{
    public interface IEmpresaFacturacionService : IEmpresaConEjercicioFiscalYActividadService<EmpresaFacturacion, EmpresaFacturacionDto, EmpresaFacturacionListDto>, IConcreteEmpresaService<EmpresaFacturacion, EmpresaFacturacionDto>, IEmpresaService<EmpresaFacturacionDto, EmpresaFacturacionListDto>, IBaseService<EmpresaFacturacionDto, EmpresaFacturacionListDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        /// <summary>
        /// Takes no argument, unlike GetImpuestoSerieComercial, which returns a single ImpuestoDto
        /// for a given EmpresaDto.
        /// </summary>
        IList<ImpuestoDto> GetImpuestosDeSerieComercial();

        IList<EmpresaFacturacionListDto> GetEmpresas();
        /// <summary>
        /// Returns plain EmpresaDto values, whereas GetEmpresas returns EmpresaFacturacionListDto
        /// rows.
        /// </summary>
        IList<EmpresaDto> GetEmpresasMaster();
        IList<MonedaDto> GetMonedas();
        SerieComercialDto NewSerieComercialDto();
        ImpuestoDto GetImpuestoSerieComercial(EmpresaDto dto);
        /// <summary>
        /// Looks up by an int empresa id instead of an EmpresaDto.
        /// </summary>
        EmpresaFacturacionDto GetEmpresaFacturacionByEmpresaId(int idEmpresa);
    }
}
