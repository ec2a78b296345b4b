/*
 * Declares the purchase-reception service on the same purchase-cycle and base contracts, typed on
 * RecepcionCompraDto and RecepcionCompraListDto. It adds a lookup of the linked invoice code and a
 * filtered listing.
 */
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Compras;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using System;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Compras
{
    public interface IRecepcionCompraService : ICicloCompraService<RecepcionCompraDto, RecepcionCompraListDto>, IBaseService<RecepcionCompraDto, RecepcionCompraListDto>, ITransientDependency, ILifetimeDependency, IDbContextScoped
    {
        IList<RecepcionCompraListDto> GetAllRecepcionesComprassByEmpresa(EmpresaDto empresa);
        /// <summary>
        /// Returns the code of the invoice linked to the reception as a string.
        /// </summary>
        string GetCodigoFacturaAsociada(RecepcionCompraDto recepcion);
        /// <summary>
        /// Mirrors the order listing but has a single reception-date range instead of order and
        /// expected-reception ranges. Both bounds are DateTime?, so they admit null, and rows come
        /// back as RecepcionCompraListadoDto.
        /// </summary>
        IList<RecepcionCompraListadoDto> GetListadoRecepcionesCompras(EmpresaDto empresa, ProveedorDto proveedor, SerieComercialDto serie, EstadoCicloCompraDto estado, AlmacenDto almacenDestino, ArticuloDto articulo, string numeroRecepcion, DateTime? fechaRecepcionDesde, DateTime? fechaRecepcionHasta);
    }
}
