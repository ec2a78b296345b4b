/*
 * Manages PedidoCompra records on top of the shared CicloCompraService base, which supplies the
 * repository, type adapter and cycle-copy helpers used throughout. NewDto and EntityFromDto form
 * the edit path: the first builds a blank DTO with a starting state and date, and the second turns
 * a saved DTO back into an entity. When the DTO sets CrearRecepcionCompra, EntityFromDto replaces
 * any attached RecepcionCompra with a fresh copy of the order. Stock is reversed for the old
 * receipt and booked for the new one through CalculoStockService, and the receipt is numbered
 * through RecepcionCompraService. The remaining methods are company-scoped lookups and a filtered
 * listing, each built from DirectSpecification queries run by RepositoryFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;
using Ralrolio.Evolution.Application.Services.Implementation.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Domain.Factories.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Validation.Facturacion.Compras;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Compras;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Compras
{
    /// <summary>
    /// Specialises the generic cycle service for PedidoCompra, with PedidoCompraDto for editing and
    /// PedidoCompraListDto for lists.
    /// </summary>
    public class PedidoCompraService : CicloCompraService<PedidoCompra, PedidoCompraDto, PedidoCompraListDto>, IPedidoCompraService
    {
        #region Constructores

        /// <summary>
        /// calculoStockService goes both to the base constructor and to this class's own property,
        /// because EntityFromDto calls it directly to book and reverse stock.
        /// </summary>
        public PedidoCompraService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRecepcionCompraService recepcionService, ICalculoStockService calculoStockService)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker, calculoStockService)
        {
            RecepcionCompraService = recepcionService;
            CalculoStockService = calculoStockService;
        }

        #endregion

        #region Propiedades
        /// <summary>
        /// Both services are publicly settable, so replacing them after construction changes which
        /// instances EntityFromDto uses for stock and receipt numbering.
        /// </summary>
        public ICalculoStockService CalculoStockService { get; set; }
        public IRecepcionCompraService RecepcionCompraService { get; set; }
        #endregion

        #region Metodos

        /// <summary>
        /// The DTO starts from a factory-made entity, so the factory's defaults carry over; the
        /// state and order date are then overwritten here.
        /// </summary>
        public override PedidoCompraDto NewDto()
        {
            PedidoCompraDto pedidoCompra = (PedidoCompraFactory.CreatePedidoCompra()).ProjectedAs<PedidoCompraDto>(TypeAdapter);
            DirectSpecification<EstadoPedidoCompra> specEstado =
                new DirectSpecification<EstadoPedidoCompra>(x => x.Codigo.CompareTo("1") == 0);
            // Looks up the state whose Codigo is exactly "1" and takes the first match. This
            // relies on such a row existing, since the result is projected straight away.
            pedidoCompra.Estado = RepositoryFactory.GetAllMatching<EstadoPedidoCompra>(specEstado).FirstOrDefault().ProjectedAs<EstadoPedidoCompraDto>(TypeAdapter);
            // Uses local server time, not UTC.
            pedidoCompra.FechaPedido = DateTime.Now;
            return pedidoCompra;
        }

        /// <summary>
        /// The order of the steps matters. Cycle fields are copied first, then the order's own
        /// fields, then any receipt is built from the entity already updated by the DTO. Estado is
        /// assigned last, so it overrides anything the earlier copies set.
        /// </summary>
        public override PedidoCompra EntityFromDto(PedidoCompraDto dto)
         {
            // A new DTO gets a factory entity; otherwise the stored entity is loaded by dto.Id and
            // modified in place.
            PedidoCompra entity = dto.IsNew ? PedidoCompraFactory.CreatePedidoCompra() : RepositoryFactory.GetById<PedidoCompra>(dto.Id);
            entity = EntityCicloCompraFromDto(entity, dto);
            entity = entity.CopyPropertyValuesFromDto(dto);

            if (dto.CrearRecepcionCompra)
            {
                // An existing goods receipt is removed along with its references before a new one
                // is built, so that an order is never left holding two receipts. The stock its
                // lines booked is taken back out first.
                if (entity.RecepcionCompra != null)
                {
                    // Each old receipt line is reversed with its own article, warehouse, quantity
                    // and price, not with the order's current values.
                    foreach (LineaCicloCompra item in entity.RecepcionCompra.Lineas)
                    {
                        CalculoStockService.SalidaDeStock(item.Articulo, item.Almacen, item.Cantidad, item.Precio);
                    }
                    // Deletes the receipt's references before the receipt itself; clearing the
                    // navigation property afterwards stops the order from pointing at the deleted
                    // row.
                    DeleteRecepcion(entity.RecepcionCompra);
                    entity.RecepcionCompra = null;
                }
                // CopiarCicloCompra fills the new receipt from the order as edited above, so its
                // lines mirror the order's lines after this save's changes.
                entity.RecepcionCompra = CopiarCicloCompra(RecepcionCompraFactory.CreateRecepcionCompra(), entity) as RecepcionCompra;
                // The receipt number comes from RecepcionCompraService for the DTO's company and
                // series, and is stored as text. For example, a next value of 14 becomes "14".
                entity.RecepcionCompra.Codigo = this.RecepcionCompraService.GetNextCodigo(dto.Empresa, dto.SerieComercial).ToString();
                entity.RecepcionCompra.FechaRecepcion = DateTime.Now;
                DirectSpecification<EstadoRecepcionCompra> specEstado =
                    new DirectSpecification<EstadoRecepcionCompra>(x => x.Codigo.CompareTo("1") == 0);
                // Takes the receipt state with Codigo "1". FirstOrDefault leaves Estado null if no
                // such state exists.
                entity.RecepcionCompra.Estado = RepositoryFactory.GetAllMatching<EstadoRecepcionCompra>(specEstado).FirstOrDefault();

                // Every line of the new receipt books a stock entry at the line's price. Saving
                // the same order again with CrearRecepcionCompra set replaces the receipt, whose
                // stock was taken back out above.
                foreach (LineaCicloCompra item in entity.RecepcionCompra.Lineas)
                {
                    CalculoStockService.EntradaDeStock(item.Articulo, item.Almacen, item.Cantidad, item.Precio);
                }
            }
            // A null DTO state clears the order's state; otherwise the state is reloaded by Id, so
            // only the DTO's Id is used.
            entity.Estado = dto.Estado == null ? null : RepositoryFactory.GetById<EstadoPedidoCompra>(dto.Estado.Id);

            return entity;
        }

        /// <summary>
        /// Produces an unsaved copy: a fresh factory entity filled from the stored order. Empresa
        /// is set separately after the cycle copy.
        /// </summary>
        public override PedidoCompraDto Clone(int entityId)
        {
            PedidoCompra baseEntity = RepositoryFactory.GetById<PedidoCompra>(entityId);
            PedidoCompra entity = CopiarPedidoCompra(baseEntity);
            entity.Empresa = baseEntity.Empresa;
            return entity.ProjectedAs<PedidoCompraDto>(TypeAdapter);
        }

        /// <summary>
        /// Only forwards to the base deletion.
        /// </summary>
        public override void Delete(int entityId)
        {
            base.Delete(entityId);
        }

        /// <summary>
        /// A null validation result counts as invalid, and only IsValid is returned; the
        /// validator's messages are discarded here.
        /// </summary>
        protected override bool Validate(PedidoCompra entity)
        {
            InternalValidationResult result = (new PedidoCompraValidator()).Validate(entity);

            return result != null && result.IsValid;
        }

        /// <summary>
        /// Uses the currency of the first EmpresaFacturacion row for the company. If no row is
        /// found, or its currency is null, it falls back to the Moneda with Id 1.
        /// </summary>
        public override MonedaDto GetMonedaPorDefecto(EmpresaDto empresa)
        {
            var specEmpresa = new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);
            var moneda = RepositoryFactory.GetAllMatching<EmpresaFacturacion>(specEmpresa).Select(c => c.Moneda).FirstOrDefault();
            return moneda != null ? moneda.ProjectedAs<MonedaDto>(TypeAdapter) : RepositoryFactory.GetById<Moneda>(1).ProjectedAs<MonedaDto>(TypeAdapter);
        }

        /// <summary>
        /// Reads every code in the same company and series, skips any that do not parse as int, and
        /// returns the highest plus one. For example, codes "7", "12" and "A3" give 12, so 13 is
        /// returned; with no orders the result is 1.
        /// </summary>
        public override int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie)
        {
            DirectSpecification<PedidoCompra> specEmpresa =
                new DirectSpecification<PedidoCompra>(x => x.Empresa.Id == empresa.Id && x.SerieComercial.Id == serie.Id);

            IList<string> allItems = RepositoryFactory.GetAllMatching(specEmpresa).Select(x => x.Codigo).ToList();

            int result = 0;

            if (allItems != null && allItems.Count >= 0)
            {
                int temp;

                foreach (string item in allItems)
                    if (int.TryParse(item, out temp))
                        result = result > temp ? result : temp;
            }

            return result + 1;
        }
        /// <summary>
        /// Returns the receipt Codigo of the order with the DTO's Id. The result is null when that
        /// order has no receipt or does not exist.
        /// </summary>
        public string GetCodigoRecepcionAsociada(PedidoCompraDto pedido)
        {
            DirectSpecification<PedidoCompra> spec =
                    new DirectSpecification<PedidoCompra>(x => x.Id == pedido.Id && x.RecepcionCompra != null);
            var query = RepositoryFactory.GetAllMatching(spec);
            var result = query.Select(c => c.RecepcionCompra.Codigo).FirstOrDefault();
            return result;
        }
        /// <summary>
        /// Projects every EstadoPedidoCompra into the shared cycle-state DTO type, unfiltered.
        /// </summary>
        public override IList<EstadoCicloCompraDto> GetEstados()
        {
            IList<EstadoCicloCompraDto> result = RepositoryFactory.GetAll<EstadoPedidoCompra>().ProjectedAsCollection<EstadoCicloCompraDto>(TypeAdapter);
            return result;
        }

        /// <summary>
        /// Returns only the company's note types that have AplicarEnProveedor set.
        /// </summary>
        public override IList<TipoNotaDto> GetTiposNota(EmpresaDto empresa)
        {
            DirectSpecification<TipoNota> specTipoNota =
                    new DirectSpecification<TipoNota>(x => x.Empresa.Id == empresa.Id && x.AplicarEnProveedor);
            return RepositoryFactory.GetAllMatching<TipoNota>(specTipoNota).ProjectedAsCollection<TipoNotaDto>();
        }

        /// <summary>
        /// Takes the series of the first EmpresaFacturacion row for the company and keeps those
        /// flagged Compras. If there is no row, an empty list is returned instead of null.
        /// </summary>
        public override IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa)
        {
            DirectSpecification<EmpresaFacturacion> specEmpresa =
                    new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);

            var series = RepositoryFactory.GetAllMatching<EmpresaFacturacion>(specEmpresa).Select(c => c.SeriesComerciales).FirstOrDefault();
            if (series == null) return new List<SerieComercialDto>();
            return series.Where(c => c.Compras).ProjectedAsCollection<SerieComercialDto>();
        }

        /// <summary>
        /// Loads all of the company's orders into memory, then projects each one into a list DTO.
        /// </summary>
        public IList<PedidoCompraListDto> GetAllPedidosComprassByEmpresa(EmpresaDto empresa)
        {
            DirectSpecification<PedidoCompra> spec = new DirectSpecification<PedidoCompra>(item => item.Empresa.Id == empresa.Id);
            IList<PedidoCompra> items = RepositoryFactory.GetAllMatching<PedidoCompra>(spec).ToList();
            var result = new List<PedidoCompraListDto>();
            foreach (var item in items)
            {
                PedidoCompraListDto pedCom = item.ProjectedAs<PedidoCompraListDto>();
                result.Add(pedCom);
            }
            return result;
        }

        /// <summary>
        /// Company, exact code and inclusive date ranges go into the specification. Supplier,
        /// series, warehouse and state are added as further Where clauses only when given, and the
        /// article filter is applied per order in memory.
        /// </summary>
        public IList<PedidoCompraListadoDto> GetListadoPedidosCompras(EmpresaDto empresa, ProveedorDto proveedor, SerieComercialDto serie, EstadoCicloCompraDto estado, AlmacenDto almacenDestino, ArticuloDto articulo, string numeroCompra, DateTime? fechaCompraDesde, DateTime? fechaCompraHasta, DateTime? fechaRecepcionPrevistaDesde, DateTime? fechaRecepcionPrevistaHasta)
        {
            var result = new List<PedidoCompraListadoDto>();
            // Orders whose date is missing always pass the date filters. A null bound leaves that
            // end of the range open.
            DirectSpecification<PedidoCompra> spec = new DirectSpecification<PedidoCompra>(
                item => item.Empresa.Id == empresa.Id
                    && (string.IsNullOrEmpty(numeroCompra) || item.Codigo.CompareTo(numeroCompra) == 0)
                    && (!item.FechaPedido.HasValue || !fechaCompraDesde.HasValue
                        || item.FechaPedido.Value >= fechaCompraDesde)
                    && (!item.FechaPedido.HasValue || !fechaCompraHasta.HasValue
                        || item.FechaPedido.Value <= fechaCompraHasta)
                    && (!item.FechaRecepcionPrevista.HasValue || !fechaRecepcionPrevistaDesde.HasValue
                        || item.FechaRecepcionPrevista.Value >= fechaRecepcionPrevistaDesde)
                    && (!item.FechaRecepcionPrevista.HasValue || !fechaRecepcionPrevistaHasta.HasValue
                        || item.FechaRecepcionPrevista.Value <= fechaRecepcionPrevistaHasta)
                );
            var query = RepositoryFactory.GetAllMatching<PedidoCompra>(spec);
            // Each optional filter compares by Id only; a null DTO means no filtering on that
            // field.
            if (proveedor != null)
            {
                query = query.Where(item => item.Proveedor.Id == proveedor.Id);
            }

            if (serie != null)
            {
                query = query.Where(item => item.SerieComercial.Id == serie.Id);
            }

            if (almacenDestino != null)
            {
                query = query.Where(item => item.AlmacenDestino.Id == almacenDestino.Id);
            }

            if (estado != null)
            {
                query = query.Where(item => item.Estado.Id == estado.Id);
            }

            // Materialises the query so that the article check and the line walk below run over
            // loaded entities.
            foreach (var item in query.ToList())
            {
                bool pasaFiltro = true;
                // Without an article filter every order passes; with one, an order is kept only if
                // at least one of its lines has that article Id.
                if (articulo != null)
                {
                    var lineas = item.Lineas.Where(i => i.Articulo.Id == articulo.Id);
                    pasaFiltro = lineas.Count() > 0;
                }

                if (pasaFiltro)
                {
                    PedidoCompraListadoDto dto = new PedidoCompraListadoDto();
                    dto.Numero = item.Codigo;
                    // The supplier and state columns join code and name with " - "; for example,
                    // code 7 and name X give "7 - X".
                    dto.Proveedor = string.Format("{0} - {1}", item.Proveedor.Codigo, item.Proveedor.Nombre);
                    dto.Serie = item.SerieComercial.Serie;
                    dto.Almacen = item.AlmacenDestino == null ? string.Empty : item.AlmacenDestino.Nombre;
                    dto.Estado = string.Format("{0} - {1}", item.Estado.Codigo, item.Estado.Descripcion);
                    dto.FechaPedido = item.FechaPedido;
                    dto.FechaRecepcionPrevista = item.FechaRecepcionPrevista;
                    dto.FechaRecepcionConfirmada = item.FechaRecepcionConfirmada;
                    dto.FechaRecepcionReal = item.FechaRecepcionReal;
                    // The total is recomputed as the sum of line Importe, not read from the order,
                    // so an order with no lines shows 0.
                    dto.TotalPie = item.Lineas.Sum(l => l.Importe);
                    dto.Lineas = new List<LineaPedidoCompraListadoDto>();
                    foreach (var linea in item.Lineas)
                    {
                        // The article column shows the article's Id, not its code, followed by the
                        // line's own description.
                        dto.Lineas.Add(new LineaPedidoCompraListadoDto
                        {
                            Articulo = string.Format("{0} - {1}", linea.Articulo.Id, linea.DescripcionArticulo),
                            Almacen = linea.Almacen == null ? string.Empty : linea.Almacen.Nombre,
                            Cantidad = linea.Cantidad,
                            Precio = linea.Precio,
                            Importe = linea.Importe
                        });
                    }
                    result.Add(dto);
                }
            }
            return result;
        }
        /// <summary>
        /// Builds a fresh factory entity and fills it with the cycle fields of baseEntity; Clone
        /// adds Empresa afterwards.
        /// </summary>
        private PedidoCompra CopiarPedidoCompra(PedidoCompra baseEntity)
        {
            PedidoCompra entity = PedidoCompraFactory.CreatePedidoCompra();
            entity = CopiarCicloCompra(entity, baseEntity) as PedidoCompra;
            return entity;
        }

        /// <summary>
        /// References go first so that the receipt row can then be deleted by Id.
        /// </summary>
        private void DeleteRecepcion(RecepcionCompra recepcion)
        {
            this.RecepcionCompraService.DeleteReferencias(recepcion.Id);
            RepositoryFactory.Delete<RecepcionCompra>(recepcion.Id);
        }

        #endregion
    }
}
