/*
 * Declares the purchase-order service. It shares the purchase-cycle and base contracts with the
 * reception and invoice services, typed on PedidoCompraDto and PedidoCompraListDto. It adds a
 * lookup of the linked reception code and a filtered listing.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Compras;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using System;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Compras
{
    public interface IPedidoCompraService : ICicloCompraService<PedidoCompraDto, PedidoCompraListDto>, IBaseService<PedidoCompraDto, PedidoCompraListDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        IList<PedidoCompraListDto> GetAllPedidosComprassByEmpresa(EmpresaDto empresa);
        /// <summary>
        /// Gives back the code of the reception linked to the order as a string, not as a DTO.
        /// </summary>
        string GetCodigoRecepcionAsociada(PedidoCompraDto pedido);
        /// <summary>
        /// Every filter is a separate parameter. The dates are DateTime?, so each range bound
        /// admits null. The result uses PedidoCompraListadoDto rather than the list DTO returned by
        /// GetAllPedidosComprassByEmpresa.
        /// </summary>
        IList<PedidoCompraListadoDto> GetListadoPedidosCompras(EmpresaDto empresa, ProveedorDto proveedor, SerieComercialDto serie, EstadoCicloCompraDto estado, AlmacenDto almacenDestino, ArticuloDto articulo, string numeroCompra, DateTime? fechaCompraDesde, DateTime? fechaCompraHasta, DateTime? fechaRecepcionPrevistaDesde, DateTime? fechaRecepcionPrevistaHasta);
    }
}
