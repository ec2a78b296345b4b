/*
 * Declares the contract for a pedido comercial service on top of ICicloOPFService, typed on
 * PedidoComercialDto and PedidoComercialListDto, adding per-company listing, state lookup, blank
 * line and albarán creation, line copying and a filtered report.
 */
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Ventas;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using System;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Ofertas
{
    public interface IPedidoComercialService : ICicloOPFService<PedidoComercialDto, PedidoComercialListDto>
    {
        IList<PedidoComercialListDto> GetAllPedidosComercialesByEmpresa(EmpresaDto Empresa);

        IList<EstadoPedidoDto> GetEstados();

        LineaPedidoDto NewLineaPedido();

        AlbaranComercialDto NewAlbaran();

        LineaAlbaranDto CopyLineaPedidoToAlbaran(LineaPedidoDto lineaPedido);

        /// <summary>
        /// The two date ranges (expedición and pedido) take non-nullable DateTime bounds, so
        /// callers must pass all four; global:: fixes RepresentanteComercialDto to the Clientes DTO
        /// namespace.
        /// </summary>
        IList<PedidoComercialListadoDto> GetListadoPedidosComerciales(EmpresaDto empresa, ClienteDto cliente, SerieComercialDto serieComercial, EstadoPedidoDto estadoPedido, string numeroPedido, ArticuloDto articulo, DateTime fechaExpedicionDesde, DateTime fechaExpedicionHasta, FamiliaDto familia, global::Ralrolio.Evolution.Application.Dto.Clientes.RepresentanteComercialDto representanteComercial, DateTime fechaPedidoDesde, DateTime fechaPedidoHasta);
    }
}
