/*
 * Manages purchase receipts for a company: it lists and filters them, builds new and edited
 * receipts from DTOs, clones and deletes them, and can generate a purchase invoice from a receipt.
 * The repository factory, type adapter and stock service come from the CicloCompraService base and
 * are shared by every method. EntityFromDto is the path that changes stock: it takes back the
 * stock of an existing receipt's old lines, copies the DTO in, optionally replaces the linked
 * invoice, then adds stock for the resulting lines. Deleting a receipt first detaches a purchase
 * order that points at it, then removes references, then the receipt itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Factories.Facturacion.Compras;
using Ralrolio.Evolution.Application.Services.Implementation.Facturacion.Compras;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Domain.Validation.Facturacion.Compras;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Compras;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Compras
{
    public class RecepcionCompraService : CicloCompraService<RecepcionCompra, RecepcionCompraDto, RecepcionCompraListDto>,
        IRecepcionCompraService
    {
        /// <summary>
        /// Backing field for FacturaCompraService, which EntityFromDto uses to number generated
        /// invoices and DeleteFactura uses to clear an invoice's references.
        /// </summary>
        IFacturaCompraService _facturaCompraService;
        #region Constructors

        public RecepcionCompraService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter,
            IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker,
            IFacturaCompraService facturaCompraService, ICalculoStockService calculoStockService)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker, calculoStockService)
        {
            this.FacturaCompraService = facturaCompraService;
        }
        #endregion
        /// <summary>
        /// Settable, so the invoice service set in the constructor can be replaced later;
        /// EntityFromDto and DeleteFactura read it at call time.
        /// </summary>
        public IFacturaCompraService FacturaCompraService
        {
            get { return _facturaCompraService; }
            set { _facturaCompraService = value; }
        }

        #region Methods

        public IList<RecepcionCompraListDto> GetAllRecepcionesComprassByEmpresa(EmpresaDto empresa)
        {
            // Only receipts whose company id equals the given company's id are loaded; every match
            // is then projected one by one into a list DTO.
            DirectSpecification<RecepcionCompra> specification = new DirectSpecification<RecepcionCompra>(x => x.Empresa.Id == empresa.Id);

            var result_filter =
                RepositoryFactory.GetAllMatching(specification).ToList();

            List<RecepcionCompraListDto> result = new List<RecepcionCompraListDto>();

            foreach (var recepcionCompra in result_filter)
            {
                RecepcionCompraListDto recepcionCompraListDto =
                    recepcionCompra.ProjectedAs<RecepcionCompraListDto>();

                result.Add(recepcionCompraListDto);
            }

            return result;
        }

        #region Overrides of CicloCompraService

        public override void Delete(int entityId)
        {
            // Finds a purchase order that links to this receipt, so the link can be cleared before
            // the receipt is removed.
            DirectSpecification<PedidoCompra> specPedidoCompra =
                new DirectSpecification<PedidoCompra>(x => x.RecepcionCompra != null && x.RecepcionCompra.Id == entityId);

            PedidoCompra pedidoCompra = RepositoryFactory.GetAllMatching(specPedidoCompra).FirstOrDefault();

            // Only the first matching order is detached and saved; with no match, deletion goes on
            // directly.
            if (pedidoCompra != null)
            {
                pedidoCompra.RecepcionCompra = null;
                this.RepositoryFactory.SaveOrUpdate(pedidoCompra);
            }

            // References are removed before the base delete, so the receipt no longer has
            // dependants when it is deleted.
            this.DeleteReferencias(entityId);
            base.Delete(entityId);
        }

        /// <summary>
        /// The receipt is matched by its id, and the code of its invoice is returned. The result
        /// is null when the receipt has no invoice.
        /// </summary>
        public string GetCodigoFacturaAsociada(RecepcionCompraDto recepcion)
        {
            DirectSpecification<RecepcionCompra> specFacturaCompra =
                new DirectSpecification<RecepcionCompra>(x =>
                    x.Id == recepcion.Id &&
                    x.FacturaCompra != null
                );

            // The spec already requires an invoice, so FirstOrDefault yields null only when no
            // receipt with that id has one.
            string result = (from c in RepositoryFactory.GetAllMatching(specFacturaCompra) select c.FacturaCompra.Codigo).FirstOrDefault();
            return result;
        }

        public override RecepcionCompraDto Clone(int entityId)
        {
            // The copy is built on a fresh factory entity, and the original's company is set on it
            // afterwards.
            RecepcionCompra baseEntity = RepositoryFactory.GetById<RecepcionCompra>(entityId);
            RecepcionCompra entity = CopiarRecepcionCompra(baseEntity);
            entity.Empresa = baseEntity.Empresa;

            return entity.ProjectedAs<RecepcionCompraDto>(this.TypeAdapter);
        }

        public override RecepcionCompra EntityFromDto(RecepcionCompraDto dto)
        {
            RecepcionCompra entity;

            // A new DTO starts from a fresh factory entity; an existing one is loaded by id so its
            // stored lines can be read.
            if (dto.IsNew)
                entity = RecepcionCompraFactory.CreateRecepcionCompra();
            else
            {
                entity = RepositoryFactory.GetById<RecepcionCompra>(dto.Id);

                // The stored lines' stock is taken back before the DTO overwrites them, so the
                // loop near the end can add the new lines without counting the old ones twice. For
                // example, a line of 5 units edited to 8 first removes 5 and then adds 8, a net
                // change of +3.
                foreach (LineaCicloCompra linea in entity.Lineas)
                {
                    this.CalculoStockService.SalidaDeStock(linea.Articulo, linea.Almacen, linea.Cantidad, linea.Precio);
                }
            }

            // Plain properties are copied first; EntityCicloCompraFromDto then copies the
            // purchase-cycle data that the base class handles.
            entity = entity.CopyPropertyValuesFromDto(dto);

            // Copia ciclo compra
            entity = EntityCicloCompraFromDto(entity, dto);

            // When an invoice is requested, any invoice already linked is deleted with its
            // references, so a receipt never keeps two invoices.
            if (dto.CrearFacturaCompra)
            {
                if (entity.FacturaCompra != null)
                {
                    DeleteFactura ( entity.FacturaCompra );
                    entity.FacturaCompra = null;
                }
                // The new invoice is filled from the receipt's own cycle data, so it takes the
                // receipt's values at this point, after the DTO has been copied in.
                entity.FacturaCompra = (FacturaCompra)CopiarCicloCompra(FacturaCompraFactory.CreateFacturaCompra(), entity);
                // The invoice number comes from the invoice service, counted within the DTO's
                // company and commercial series.
                entity.FacturaCompra.Codigo = this.FacturaCompraService.GetNextCodigo ( dto.Empresa, dto.SerieComercial ).ToString();
                entity.FacturaCompra.FechaFactura = DateTime.Now;
                
                // The new invoice gets the invoice state whose code equals "1"; if none exists,
                // FirstOrDefault leaves the state null.
                DirectSpecification<EstadoFacturaCompra> specEstadoFacturaCompra =
                 new DirectSpecification<EstadoFacturaCompra>(x =>
                    x.Codigo.CompareTo("1") == 0
                );
                EstadoFacturaCompra estadoFacturaCompra =
                    RepositoryFactory.GetAllMatching(specEstadoFacturaCompra).FirstOrDefault();
                entity.FacturaCompra.Estado = estadoFacturaCompra;
            }

            // The receipt state is looked up again by id from the repository instead of taken from
            // the DTO; a null DTO state clears it.
            entity.Estado = dto.Estado == null ? null :
                 this.RepositoryFactory.GetById<EstadoRecepcionCompra>(
                     dto.Estado.Id);

            //incrementamos el stock si procede
            foreach (LineaCicloCompra linea in entity.Lineas)
            {
                this.CalculoStockService.EntradaDeStock(linea.Articulo, linea.Almacen, linea.Cantidad, linea.Precio);
            }
            return entity;
        }

        /// <summary>
        /// The invoice's references are deleted before the invoice itself, so nothing still points
        /// at it when it is removed.
        /// </summary>
        private void DeleteFactura ( FacturaCompra factura )
        {            
            this.FacturaCompraService.DeleteReferencias(factura.Id);
            RepositoryFactory.Delete<FacturaCompra>(factura.Id);
        }
        public override RecepcionCompraDto NewDto()
        {
            // Builds the DTO from a fresh factory entity and sets the receipt state whose code
            // equals "1" and the current time as reception date.
            RecepcionCompraDto result =
                RecepcionCompraFactory.CreateRecepcionCompra().ProjectedAs<RecepcionCompraDto>(this.TypeAdapter);


            DirectSpecification<EstadoRecepcionCompra> specEstadoRecepcionCompra =
                new DirectSpecification<EstadoRecepcionCompra>(x =>
                   x.Codigo.CompareTo("1") == 0
               );

            result.Estado =
                RepositoryFactory.GetAllMatching(specEstadoRecepcionCompra).FirstOrDefault().
                ProjectedAs<EstadoRecepcionCompraDto>(TypeAdapter);

            result.FechaRecepcion = DateTime.Now;

            return result;
        }

        protected override bool Validate(RecepcionCompra entity)
        {
            var validator = new RecepcionCompraValidator();
            var res = validator.Validate(entity);
          
            // A null result from the validator counts as invalid.
            return (res != null ? res.IsValid : false);
        }

        public override IList<EstadoCicloCompraDto> GetEstados()
        {
            // Every receipt state is returned, projected to the shared purchase-cycle state DTO.
            IList<EstadoCicloCompraDto> result =
               RepositoryFactory.GetAll<EstadoRecepcionCompra>()
                .ProjectedAsCollection<EstadoRecepcionCompra, EstadoCicloCompraDto>(this.TypeAdapter);

            return result;
        }

        public override IList<TipoNotaDto> GetTiposNota(EmpresaDto empresa)
        {
            // Only note types of the given company that are flagged as applying to suppliers are
            // returned.
            DirectSpecification<TipoNota> specification =
                new DirectSpecification<TipoNota>(
                    item => item.Empresa.Id == empresa.Id && item.AplicarEnProveedor);

            return RepositoryFactory.GetAllMatching(specification).ProjectedAsCollection<TipoNota, TipoNotaDto>();
        }

        public override IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa)
        {
            DirectSpecification<Evolution.Facturacion.Domain.Entities.Facturacion.EmpresaFacturacion> specification =
                                         new DirectSpecification<Evolution.Facturacion.Domain.Entities.Facturacion.EmpresaFacturacion>(
                                         x => x.Empresa.Id == empresa.Id);

            // The series are taken from the first billing-company record of the given company;
            // with no record, an empty list is returned.
            var series = this.RepositoryFactory.GetAllMatching(specification).Select(c => c.SeriesComerciales).FirstOrDefault();

            if (series == null)
                return new List<SerieComercialDto>();

            // Only series flagged for purchases are kept.
            return series.Where( (SerieComercial c ) => c.Compras ).ProjectedAsCollection<SerieComercial, SerieComercialDto>();
        }

        public override MonedaDto GetMonedaPorDefecto(EmpresaDto empresa)
        {
            DirectSpecification<Evolution.Facturacion.Domain.Entities.Facturacion.EmpresaFacturacion> specification =
                new DirectSpecification<Evolution.Facturacion.Domain.Entities.Facturacion.EmpresaFacturacion>(
                x => x.Empresa.Id == empresa.Id);

            var moneda =
                RepositoryFactory.GetAllMatching(specification).Select(c => c.Moneda).FirstOrDefault();

            // The company's configured currency is used; when it has none, the currency with id 1
            // is returned.
            return moneda != null
                ? moneda.ProjectedAs<MonedaDto>(TypeAdapter)
                : RepositoryFactory.GetById<Moneda>(1).ProjectedAs<MonedaDto>(TypeAdapter);
        }

        public override int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie)
        {
            // Receipt numbers are counted per company and commercial series, so each series has
            // its own sequence.
            DirectSpecification<RecepcionCompra> specification =
                new DirectSpecification<RecepcionCompra>(x =>
                    x.Empresa.Id == empresa.Id &&
                    x.SerieComercial.Id == serie.Id);

            var codes = RepositoryFactory.GetAllMatching(specification).Select(x => x.Codigo).ToList();

            // Codes that do not parse as integers are skipped. For codes "3", "10" and "A7" the
            // maximum is 10 and the result is 11; with no receipts the result is 1.
            int maxCode = 0;
            if (codes != null && codes.Count >= 0)
            {
                int codeNumber;
                foreach (string code in codes)
                    if (int.TryParse(code, out codeNumber))
                        maxCode = maxCode > codeNumber ? maxCode : codeNumber;
            }

            return maxCode + 1;
        }

        public IList<RecepcionCompraListadoDto> GetListadoRecepcionesCompras(EmpresaDto empresa, ProveedorDto proveedor, SerieComercialDto serie, EstadoCicloCompraDto estado, AlmacenDto almacenDestino, ArticuloDto articulo, string numeroRecepcion, DateTime? fechaRecepcionDesde, DateTime? fechaRecepcionHasta)
        {
            List<RecepcionCompraListadoDto> result = new List<RecepcionCompraListadoDto>();

            // The date bounds only filter receipts that have a reception date, so receipts with no
            // date always pass. A null bound leaves that end of the range open.
            DirectSpecification<RecepcionCompra> specification = new DirectSpecification<RecepcionCompra>(item =>
                item.Empresa.Id == empresa.Id &&
                (string.IsNullOrEmpty(numeroRecepcion) ? true : item.Codigo.CompareTo(numeroRecepcion) == 0) &&
                (!item.FechaRecepcion.HasValue || !fechaRecepcionDesde.HasValue || item.FechaRecepcion.Value >= fechaRecepcionDesde) &&
                (!item.FechaRecepcion.HasValue || !fechaRecepcionHasta.HasValue || item.FechaRecepcion.Value <= fechaRecepcionHasta));

            // The spec filters by company, exact number and dates. The optional supplier, series,
            // warehouse and state filters are added only when given, and a null filter means no
            // restriction.
            var recepcionesCompra =
                    this.RepositoryFactory.GetAllMatching(specification);

            if (proveedor != null)
                recepcionesCompra = recepcionesCompra.Where(item => item.Proveedor.Id == proveedor.Id);

            if (serie != null)
                recepcionesCompra = recepcionesCompra.Where(item => item.SerieComercial.Id == serie.Id);

            if (almacenDestino != null)
                recepcionesCompra = recepcionesCompra.Where(item => item.AlmacenDestino.Id == almacenDestino.Id);

            if (estado != null)
                recepcionesCompra = recepcionesCompra.Where(item => item.Estado.Id == estado.Id);

            // The query runs here, and the article filter below is then applied in memory to each
            // loaded receipt.
            var resultMatching = recepcionesCompra.ToList();

            foreach (RecepcionCompra recepcion in resultMatching)
            {
                // Without an article filter every receipt is kept; with one, a receipt is kept
                // only if at least one of its lines has that article id.
                bool tieneArticulosEnCiclo = true;
                if (articulo != null)
                {     

                    var lineasFiltradas =
                        recepcion.Lineas.
                        Where(item => item.Articulo.Id == articulo.Id);

                    tieneArticulosEnCiclo = lineasFiltradas.Count() > 0;
                }

                if (tieneArticulosEnCiclo)
                {
                    RecepcionCompraListadoDto resultItem = new RecepcionCompraListadoDto();

                    resultItem.Numero = recepcion.Codigo;
                    // Supplier and state are shown as "code - name" and "code - description".
                    resultItem.Proveedor = string.Format("{0} - {1}", recepcion.Proveedor.Codigo, recepcion.Proveedor.Nombre);
                    resultItem.Serie = recepcion.SerieComercial.Serie;
                    // A receipt with no destination warehouse shows an empty string rather than
                    // failing.
                    resultItem.Almacen = recepcion.AlmacenDestino == null ? string.Empty : recepcion.AlmacenDestino.Nombre;
                    resultItem.Estado = string.Format("{0} - {1}", recepcion.Estado.Codigo, recepcion.Estado.Descripcion);
                    resultItem.FechaRecepcion = recepcion.FechaRecepcion;
                    resultItem.FechaRecepcionPrevista = recepcion.FechaRecepcionPrevista;
                    resultItem.FechaRecepcionConfirmada = recepcion.FechaRecepcionConfirmada;
                    resultItem.FechaRecepcionReal = recepcion.FechaRecepcionReal;
                    // The total is the sum of the line amounts, so a receipt with no lines totals
                    // zero.
                    resultItem.TotalPie = recepcion.Lineas.Sum(l => l.Importe);

                    resultItem.Lineas = new List<LineaRecepcionCompraListadoDto>();
                    foreach (var linea in recepcion.Lineas)
                    {
                        // The article label joins the article id with the line's own description,
                        // not the article's name.
                        resultItem.Lineas.Add(
                            new LineaRecepcionCompraListadoDto()
                            {
                                Articulo = string.Format("{0} - {1}", linea.Articulo.Id, linea.DescripcionArticulo),
                                Almacen = (linea.Almacen == null) ? string.Empty : linea.Almacen.Nombre,
                                Cantidad = linea.Cantidad,
                                Precio = linea.Precio,
                                Importe = linea.Importe
                            });
                    }

                    result.Add(resultItem);
                }
            }

            return result;
        }

        private RecepcionCompra CopiarRecepcionCompra(RecepcionCompra baseEntity)
        {
            RecepcionCompra recepcionCompra = RecepcionCompraFactory.CreateRecepcionCompra();

            // The copy gets only what CopiarCicloCompra transfers; Clone sets the company
            // afterwards.
            recepcionCompra = (RecepcionCompra)CopiarCicloCompra(recepcionCompra, baseEntity);            

            return recepcionCompra;
        }

        #endregion

        #endregion
    }
}
