/*
 * Declares the sales-invoice service on ICicloOPFService and IBaseService, typed on
 * FacturaComercialDto and FacturaComercialListDto. It adds a per-empresa list, the invoice states,
 * a factory for invoice lines and a filtered listing.
 */
using Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Ventas;
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using System;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Ofertas
{
    public interface IFacturaComercialService : ICicloOPFService<FacturaComercialDto, FacturaComercialListDto>, IBaseService<FacturaComercialDto, FacturaComercialListDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        IList<FacturaComercialListDto> GetAllFacturasComercialesByEmpresa(EmpresaDto Empresa);

        IList<EstadoFacturaDto> GetEstados();

        LineaFacturaDto NewLineaFactura();
        /// <summary>
        /// Unlike the purchase listings, its date bounds are plain DateTime, so both must always be
        /// passed. It also filters by EstadoFacturaDto, the type that GetEstados returns.
        /// </summary>
        IList<FacturaComercialListadoDto> GetListadoFacturasComerciales(EmpresaDto empresa, ClienteDto cliente, SerieComercialDto serie, EstadoFacturaDto estado, string numeroFactura, DateTime fechaFacturaDesde, DateTime fechaFacturaHasta);
    }
}
