/*
 * Declares the sales delivery-note service. It shares ICicloOPFService and IBaseService with the
 * offer and invoice services, typed on AlbaranComercialDto and AlbaranComercialListDto. It adds
 * lookups, factories for lines and invoices, and two filtered listings.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Ventas;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using System;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Ofertas
{
    public interface IAlbaranComercialService : ICicloOPFService<AlbaranComercialDto, AlbaranComercialListDto>, IBaseService<AlbaranComercialDto, AlbaranComercialListDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        IList<AlbaranComercialListDto> GetAllAlbaranesComercialesByEmpresa(EmpresaDto Empresa);

        IList<EstadoAlbaranDto> GetEstados();

        /// <summary>
        /// Takes a ClienteDto, not an EmpresaDto, unlike the other lookups here.
        /// </summary>
        IList<PedidoComercialDto> GetPedidosPorCliente(ClienteDto cliente);
        IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa);
        IList<AlmacenDto> GetAlmacenes(EmpresaDto empresa);
        LineaAlbaranDto NewLineaAlbaran();
        /// <summary>
        /// Creates a FacturaComercialDto, not a delivery-note type, and takes no argument.
        /// </summary>
        FacturaComercialDto NewFactura();
        /// <summary>
        /// Every filter is required. The DateTime bounds are not nullable, the importe range is
        /// double and the pending-quantity range is int, so the caller must pass a value for every
        /// bound.
        /// </summary>
        IList<LineaAlbaranListadoDto> GetListadoLineasAlbaran(EmpresaDto empresa, ClienteDto cliente, SerieComercialDto serie, string albaranDesde, string albaranHasta, ArticuloDto articulo, double importeDesde, double importeHasta, int cantidadPendienteDesde, int CantidadPendienteHasta, DateTime fechaEntregaOfertadaDesde, DateTime fechaEntregaOfertadaHasta, AlmacenDto almacen);
        IList<AlbaranComercialListadoDto> GetListadoAlbaranesComerciales(EmpresaDto empresa, ClienteDto cliente, SerieComercialDto serie, string numeroAlbaran, DateTime fechaDesde, DateTime fechaHasta, ArticuloDto articulo);
    }
}
