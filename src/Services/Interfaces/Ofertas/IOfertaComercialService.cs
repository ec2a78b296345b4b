/*
 * Declares the sales-offer service on ICicloOPFService and IBaseService, typed on
 * OfertaComercialDto and OfertaComercialListDto. It adds offer states, factories for offer lines
 * and orders, and a filtered listing.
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
    public interface IOfertaComercialService : ICicloOPFService<OfertaComercialDto, OfertaComercialListDto>, IBaseService<OfertaComercialDto, OfertaComercialListDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        IList<OfertaComercialListDto> GetAllOfertasComercialesByEmpresa(EmpresaDto Empresa);

        IList<EstadoOfertaDto> GetEstados();

        LineaOfertaDto NewLineaOferta();

        /// <summary>
        /// Creates a PedidoComercialDto from the offer service and, unlike NewLineaOferta, needs
        /// the EmpresaDto.
        /// </summary>
        PedidoComercialDto NewPedido(EmpresaDto empresa);
        /// <summary>
        /// Date bounds are plain DateTime, so both must be given. Unlike the invoice listing, there
        /// is no estado filter.
        /// </summary>
        IList<OfertaComercialListadoDto> GetListadoOfertasComerciales(EmpresaDto empresa, ClienteDto cliente, SerieComercialDto serie, string numeroOferta, DateTime fechaOfertaDesde, DateTime fechaOfertaHasta);
    }
}
