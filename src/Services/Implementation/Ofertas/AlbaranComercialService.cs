/*
 * Maps sales delivery notes between DTOs and stored entities, and serves defaults, lookups and
 * listings for them. EntityFromDto drives an edit in a fixed order. It replays the stored lines
 * through CalculoStockService.EntradaDeStock, rebuilds the header and lines from the DTO, and
 * passes the new lines to SalidaDeStock. When the DTO asks for it, it also builds an invoice whose
 * code and footer come from the injected FacturaComercialService. Delete unlinks the note from
 * order lines and orders before handing over to the base delete. All reads and writes go through
 * the RepositoryFactory and TypeAdapter inherited from CicloOPFService, and references taken from
 * DTOs are mostly reloaded by id rather than used as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Factories.Maestros;
using Ralrolio.Evolution.Domain.Validation.Facturacion.Ventas;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Ofertas;
using Ralrolio.Evolution.Application.Services.Implementation.Facturacion.Ventas;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas
{
    /// <summary>
    /// Binds the generic CicloOPFService base to the delivery note entity, its edit DTO and its
    /// list DTO, and adds the invoice service on top of the base dependencies.
    /// </summary>
    public class AlbaranComercialService : CicloOPFService<AlbaranComercial, AlbaranComercialDto, AlbaranComercialListDto>, IAlbaranComercialService
    {
        #region Propiedades

        /// <summary>
        /// Set by the constructor. CreateFactura depends on it for the next invoice code and for
        /// the invoice footer, so it must be present whenever a DTO asks for an invoice.
        /// </summary>
        public IFacturaComercialService FacturaComercialService { get; set; }

        /// <summary>
        /// Permission names handed to the base class through these overrides: the first as the CRUD
        /// permission and the second as the read permission.
        /// </summary>
        protected override string CrudPermission { get { return "CrudAlbaranComercial"; } }
        protected override string ReadPermission { get { return "AccesoAlbaranComercial"; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Passes the shared dependencies through to the base class and keeps only the invoice
        /// service itself.
        /// </summary>
        public AlbaranComercialService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter,
            IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, ICalculoStockService calculoStockService,
            IFacturaComercialService facturaComercialService) :
            base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker, calculoStockService)
        {
            FacturaComercialService = facturaComercialService;
        }
        #endregion

        #region IBaseService Implementation
        /// <summary>
        /// Builds a blank note for the editor: a fresh factory entity projected to a DTO, with both
        /// dates set to the current local time and the state set to the stored EstadoAlbaran with
        /// id 1, loaded from the repository on each call.
        /// </summary>
        public override AlbaranComercialDto NewDto()
        {
            AlbaranComercialDto albaranComercialDto = AlbaranComercialFactory.CreateAlbaranComercial().ProjectedAs<AlbaranComercialDto>(TypeAdapter);
            albaranComercialDto.FechaEntregaAlbaran = DateTime.Now;
            albaranComercialDto.Estado = RepositoryFactory.GetById<EstadoAlbaran>(1).ProjectedAs<EstadoAlbaranDto>(TypeAdapter);
            albaranComercialDto.FechaOferta = DateTime.Now;
            return albaranComercialDto;
        }

        /// <summary>
        /// Turns an edited DTO into the entity to save and keeps stock in step. For an existing
        /// note, its stored lines go to EntradaDeStock before anything is overwritten; after the
        /// lines are rebuilt from the DTO, each new line goes to SalidaDeStock. Example: a line
        /// stored with quantity 5 and edited to 8 is first passed with 5, then the rebuilt line is
        /// passed with 8. A new note skips the first pass, since it has no stored lines.
        /// </summary>
        public override AlbaranComercial EntityFromDto(AlbaranComercialDto dto)
        {
            AlbaranComercial cicloOPF;
            if (dto.IsNew)
            {
                cicloOPF = AlbaranComercialFactory.CreateAlbaranComercial();
            }
            else
            {
                // Loaded before any copying, so the stock pass below reads the lines as they are
                // stored rather than as the DTO has them.
                cicloOPF = RepositoryFactory.GetById<AlbaranComercial>(dto.Id);
                foreach (LineaAlbaran lineaAlbaran in cicloOPF.Lineas)
                {
                    CalculoStockService.EntradaDeStock(lineaAlbaran.Articulo, lineaAlbaran.AlmacenSalida, lineaAlbaran.Cantidad, lineaAlbaran.Precio);
                }
            }

            
            // The shared header fields go through the base helper first, then the replicator
            // copies values from the DTO. The state is set afterwards from its id, so the DTO's
            // state object itself is never attached.
            cicloOPF = EntityCicloOPFFromDto(cicloOPF, dto);
            cicloOPF = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(cicloOPF, dto);
            cicloOPF.Estado = (dto.Estado != null) ? RepositoryFactory.GetById<EstadoAlbaran>(dto.Estado.Id) : null;
            // Lines are replaced wholesale: the collection is emptied and refilled from the DTO,
            // with existing lines reloaded by id inside LineaAlbaranEntityFromDto. A line that is
            // missing from the DTO therefore drops out of the note.
            cicloOPF.Lineas.Clear();
            foreach (LineaAlbaranDto linea in dto.Lineas)
            {
                LineaAlbaran lineaAlbaran = LineaAlbaranEntityFromDto(linea);
                cicloOPF.Lineas.Add(lineaAlbaran);
            }

            // Runs over the rebuilt collection, so the stock pass uses the article, warehouse,
            // quantity and price as edited; an empty DTO line list makes it do nothing.
            foreach (LineaAlbaran lineaAlbaran in cicloOPF.Lineas)
            {
                CalculoStockService.SalidaDeStock(lineaAlbaran.Articulo, lineaAlbaran.AlmacenSalida, lineaAlbaran.Cantidad, lineaAlbaran.Precio);
            }

            // The invoice is built from the DTO, not from the entity just filled in. Each save
            // with the flag set builds a new invoice and replaces whatever Factura referenced
            // before.
            if (dto.CrearFactura)
            {
                cicloOPF.Factura = CreateFactura(dto);
            }

            return cicloOPF;
        }

        /// <summary>
        /// Returns an unsaved copy of a stored note as a DTO. Nothing here writes to the
        /// repository, so the copy exists only once the caller saves it.
        /// </summary>
        public override AlbaranComercialDto Clone(int entityId)
        {
            AlbaranComercial baseEntity = RepositoryFactory.GetById<AlbaranComercial>(entityId);
            AlbaranComercial cicloOPF = CopiarAlbaranComercial(baseEntity);
            cicloOPF.Empresa = baseEntity.Empresa;

            return cicloOPF.ProjectedAs<AlbaranComercialDto>(TypeAdapter);
        }


        /// <summary>
        /// Removes a note after untangling it. Header references and notes are cleared, quantities
        /// served on linked order lines are handed back, and orders that point at this note are
        /// unlinked; only then does the base delete run.
        /// </summary>
        public override void Delete(int entityId)
        {
            var albaran = RepositoryFactory.GetById<AlbaranComercial>(entityId);

            // The cleared notes and nulled references are saved below, before the base delete, so
            // the row no longer holds these links when it is removed.
            albaran.Notas.Clear();
            albaran.AlmacenOrigen = null;
            albaran.Cliente = null;
            albaran.DomicilioDestino = null;
            albaran.Empresa = null;
            albaran.Estado = null;
            albaran.Factura = null;
            albaran.FormaPago = null;
            albaran.Idioma = null;
            albaran.Moneda = null;
            albaran.Pie = null;
            albaran.Representante1 = null;
            albaran.Representante2 = null;
            albaran.Representante3 = null;
            albaran.SerieComercial = null;
            albaran.TarifaDescuentos = null;
            albaran.TarifaPrecios = null;
            albaran.TipoEfecto = null;
            albaran.TipoOperacionVentaIGIC = null;
            albaran.TipoOperacionVentaIVA = null;
            albaran.ViaEnvio = null;

            // Each line's delivered quantity is given back: it is subtracted from the linked order
            // line's served quantity, and then the link is cleared. This runs before the base delete
            // so the order lines no longer reference the deleted lines. Lines with no linked order
            // line are passed over.
            foreach (LineaAlbaran lineaAlbaran in albaran.Lineas.Where(l => l.LineaPedidoAsociada != null))
            {
                // Example: an order line with CantidadServida 10, linked to a line that delivered
                // 4, is left at 6. The order line is saved on its own, ahead of the note.
                lineaAlbaran.LineaPedidoAsociada.CantidadServida -= lineaAlbaran.CantidadEntregada;
                RepositoryFactory.SaveOrUpdate(lineaAlbaran.LineaPedidoAsociada);
                lineaAlbaran.LineaPedidoAsociada = null;
            }

            // Saves the emptied header and the unlinked lines before orders are searched, so the
            // base delete works on a note with no outgoing references.
            RepositoryFactory.SaveOrUpdate(albaran);

            // Orders are found through their Albaran reference to this id and unlinked one by one;
            // when no order matches, the loop does nothing.
            var pedidos = RepositoryFactory.GetAllMatching(new DirectSpecification<PedidoComercial>(x => x.Albaran.Id == entityId)).ToList();
            foreach (var item in pedidos)
            {
                item.Albaran = null;
                RepositoryFactory.SaveOrUpdate(item);
            }

            base.Delete(entityId);
        }

        /// <summary>
        /// Runs the note validator. A null result counts as invalid, as does any result whose
        /// IsValid is false.
        /// </summary>
        protected override bool Validate(AlbaranComercial entity)
        {
            var validationResult = new AlbaranComercialValidator().Validate(entity);
            return validationResult != null && validationResult.IsValid;
        }

        /// <summary>
        /// The DTO is cast to the delivery note type to reach its lines, so passing any other
        /// CicloOPFDto subtype throws InvalidCastException.
        /// </summary>
        public override PieCicloOPFDto CalculatePie(Ralrolio.Evolution.Application.Dto.Facturacion.Ventas.CicloOPFDto dto)
        {
            return CalculatePie<LineaAlbaranDto>(dto, ((AlbaranComercialDto)dto).Lineas);
        }

        #endregion        

        #region Custom Logic
        /// <summary>
        /// Builds an unsaved invoice from the delivery note DTO. Scalar fields are copied as they
        /// are, and each reference is reloaded by id, with null kept null. The code is the next
        /// number FacturaComercialService gives for the note's company and series, and the state is
        /// the stored EstadoFactura with id 1. The footer is computed last, once all lines are in
        /// place.
        /// </summary>
        private FacturaComercial CreateFactura(AlbaranComercialDto albaran)
        {
            FacturaComercial factura = FacturaComercialFactory.CreateFacturaComercial();
            // The number comes back as an int and is stored as its decimal text, so 42 becomes
            // "42".
            factura.Codigo = FacturaComercialService.GetNextCodigo(albaran.Empresa, albaran.SerieComercial).ToString();
            factura.Descripcion = albaran.Descripcion;
            factura.Empresa = (albaran.Empresa != null) ? RepositoryFactory.GetById<Empresa>(albaran.Empresa.Id) : null;
            factura.DtoAdicional1 = albaran.DtoAdicional1;
            factura.DtoAdicional2 = albaran.DtoAdicional2;
            factura.DtoArticulo = albaran.DtoArticulo;
            factura.DtoComercial1 = albaran.DtoComercial1;
            factura.DtoComercial2 = albaran.DtoComercial2;
            factura.DtoImporteAbono = albaran.DtoImporteAbono;
            factura.DtoImporteAnticipo = albaran.DtoImporteAnticipo;
            factura.DtoProntoPago = albaran.DtoProntoPago;
            factura.Rappel = albaran.Rappel;
            factura.RappelAdicional = albaran.RappelAdicional;
            factura.RecFinanciacion = albaran.RecFinanciacion;
            factura.RecIVA = albaran.RecIVA;
            factura.RecPortes = albaran.RecPortes;
            factura.RecRecargoEquivalencia = albaran.RecRecargoEquivalencia;
            factura.FechaEntrega = albaran.FechaEntrega;
            factura.FechaGrabado = albaran.FechaGrabado;
            factura.FechaOferta = albaran.FechaOferta;
            factura.Observaciones = albaran.Observaciones;
            factura.Referencia = albaran.Referencia;
            factura.UsuarioGrabado = albaran.UsuarioGrabado;
            // This timestamp is the one value taken from the clock; the other dates come from the
            // note.
            factura.FechaUltimaModificacion = DateTime.Now;
            factura.Estado = RepositoryFactory.GetById<EstadoFactura>(1);
            factura.SerieComercial = (albaran.SerieComercial != null) ? RepositoryFactory.GetById<SerieComercial>(albaran.SerieComercial.Id) : null;
            factura.Cliente = (albaran.Cliente != null) ? RepositoryFactory.GetById<Cliente>(albaran.Cliente.Id) : null;
            factura.Moneda = (albaran.Moneda != null) ? RepositoryFactory.GetById<Moneda>(albaran.Moneda.Id) : null;
            factura.FormaPago = (albaran.FormaPago != null) ? RepositoryFactory.GetById<FormaPagoTercero>(albaran.FormaPago.Id) : null;
            factura.TarifaDescuentos = (albaran.TarifaDescuentos != null) ? RepositoryFactory.GetById<Tarifa>(albaran.TarifaDescuentos.Id) : null;
            factura.TarifaPrecios = (albaran.TarifaPrecios != null) ? RepositoryFactory.GetById<Tarifa>(albaran.TarifaPrecios.Id) : null;
            factura.Idioma = (albaran.Idioma != null) ? RepositoryFactory.GetById<Idioma>(albaran.Idioma.Id) : null;
            factura.TipoEfecto = (albaran.TipoEfecto != null) ? RepositoryFactory.GetById<TipoDocumento>(albaran.TipoEfecto.Id) : null;
            factura.Representante1 = (albaran.Representante1 != null) ? RepositoryFactory.GetById<RepresentanteComercial>(albaran.Representante1.Id) : null;
            factura.Representante2 = (albaran.Representante2 != null) ? RepositoryFactory.GetById<RepresentanteComercial>(albaran.Representante2.Id) : null;
            factura.Representante3 = (albaran.Representante3 != null) ? RepositoryFactory.GetById<RepresentanteComercial>(albaran.Representante3.Id) : null;
            factura.ViaEnvio = (albaran.ViaEnvio != null) ? RepositoryFactory.GetById<ViaEnvio>(albaran.ViaEnvio.Id) : null;
            factura.AlmacenOrigen = (albaran.AlmacenOrigen != null) ? RepositoryFactory.GetById<Almacen>(albaran.AlmacenOrigen.Id) : null;
            factura.DomicilioDestino = (albaran.DomicilioDestino != null) ? RepositoryFactory.GetById<DomicilioTercero>(albaran.DomicilioDestino.Id) : null;
            factura.TipoOperacionVentaIVA = (albaran.TipoOperacionVentaIVA != null) ? RepositoryFactory.GetById<TipoOperacionVentaIVA>(albaran.TipoOperacionVentaIVA.Id) : null;
            factura.TipoOperacionVentaIGIC = (albaran.TipoOperacionVentaIGIC != null) ? RepositoryFactory.GetById<TipoOperacionVentaIGIC>(albaran.TipoOperacionVentaIGIC.Id) : null;

            // A note with no type is skipped, as is one whose type has AplicarEnFactura false.
            // Each note that passes becomes a fresh note on the invoice rather than sharing the
            // note's own entity.
            foreach (var nota in albaran.Notas)
            {
                if (nota.Tipo != null && nota.Tipo.AplicarEnFactura)
                {
                    var newNota = NotaFactory.CreateNota();
                    newNota.Tipo = (nota.Tipo != null) ? RepositoryFactory.GetById<TipoNota>(nota.Tipo.Id) : null;
                    newNota.Contenido = nota.Contenido;
                    factura.Notas.Add(newNota);
                }
            }

            // Each DTO line becomes a new invoice line, so the invoice ends up with as many lines
            // as the note.
            foreach (var lineaAlbaran in albaran.Lineas)
            {
                LineaFactura lineaFactura = CopyLineaAlbaranToFactura(lineaAlbaran);
                factura.Lineas.Add(lineaFactura);
            }

            // The footer is computed by projecting the finished invoice to a DTO, passing it to
            // the invoice service and turning the returned DTO back into entities. It must run
            // after the lines are added, because the projection taken here is all the calculation
            // sees.
            factura.Pie = PieEntityFromDto(FacturaComercialService.CalculatePie(factura.ProjectedAs<FacturaComercialDto>(TypeAdapter)));

            return factura;
        }

        /// <summary>
        /// Builds footer entities from a footer DTO. The footer and each amount and retention row
        /// are created new when the DTO is new, and loaded by id otherwise, then overwritten with
        /// the DTO's values. Both child collections are emptied and refilled, so any row absent
        /// from the DTO is dropped.
        /// </summary>
        private PieCicloOPF PieEntityFromDto(PieCicloOPFDto pieDto)
        {
            PieCicloOPF pie;
            if (pieDto.IsNew)
                pie = PieCicloOPFFactory.CreatePieCicloOPF();
            else
                pie = RepositoryFactory.GetById<PieCicloOPF>(pieDto.Id);

            pie = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(pie, pieDto);

            // Each amount row follows the same new-or-load rule as the footer itself.
            pie.PieImporte.Clear();
            foreach (PieLineaImporteDto pieImporteDto in pieDto.PieImporte)
            {
                PieLineaImporte pieImporte = null;

                if(pieImporteDto.IsNew)
                    pieImporte = PieLineaImporteFactory.CreatePieLineaImporte();
                else
                    pieImporte = RepositoryFactory.GetById<PieLineaImporte>(pieImporteDto.Id);

                pieImporte = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(pieImporte, pieImporteDto);
                pie.PieImporte.Add(pieImporte);
            }

            // Retention rows are rebuilt the same way, after the amount rows.
            pie.PieRetencion.Clear();
            foreach (PieLineaRetencionDto pieRetencionDto in pieDto.PieRetencion)
            {
                PieLineaRetencion pieRetencion = null;

                if (pieRetencionDto.IsNew)
                    pieRetencion = PieLineaRetencionFactory.CreatePieLineaRetencion();
                else
                    pieRetencion = RepositoryFactory.GetById<PieLineaRetencion>(pieRetencionDto.Id);

                pieRetencion = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(pieRetencion, pieRetencionDto);
                pie.PieRetencion.Add(pieRetencion);
            }

            return pie;
        }

        /// <summary>
        /// Converts one delivery note DTO line into a new invoice line. The replicator copies
        /// values first; then the article, warehouse, IVA, IGIC and the three representatives are
        /// reloaded by id. As with the header, only notes whose type has AplicarEnFactura are
        /// copied, each as a new note.
        /// </summary>
        private LineaFactura CopyLineaAlbaranToFactura(LineaAlbaranDto toClone)
        {
            LineaFactura lineaFactura = LineaFacturaFactory.CreateLineaFactura();
            lineaFactura = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(lineaFactura, toClone, true);

            lineaFactura.Articulo = (toClone.Articulo != null) ? RepositoryFactory.GetById<Articulo>(toClone.Articulo.Id) : null;
            lineaFactura.AlmacenSalida = (toClone.AlmacenSalida != null) ? RepositoryFactory.GetById<Almacen>(toClone.AlmacenSalida.Id) : null;
            lineaFactura.IVA = (toClone.IVA != null) ? RepositoryFactory.GetById<IVA>(toClone.IVA.Id) : null;
            lineaFactura.IGIC = (toClone.IGIC != null) ? RepositoryFactory.GetById<IGIC>(toClone.IGIC.Id) : null;

            foreach (var nota in toClone.Notas)
            {
                if (nota.Tipo != null && nota.Tipo.AplicarEnFactura)
                {
                    var newNota = NotaFactory.CreateNota();
                    newNota.Tipo = (nota.Tipo != null) ? RepositoryFactory.GetById<TipoNota>(nota.Tipo.Id) : null;
                    newNota.Contenido = nota.Contenido;
                    lineaFactura.Notas.Add(newNota);
                }
            }

            lineaFactura.Representante1 = (toClone.Representante1 != null) ? RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante1.Id) : null;
            lineaFactura.Representante2 = (toClone.Representante2 != null) ? RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante2.Id) : null;
            lineaFactura.Representante3 = (toClone.Representante3 != null) ? RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante3.Id) : null;

            return lineaFactura;
        }

        /// <summary>
        /// Gives the editor a blank line projected from a fresh factory entity; nothing is stored.
        /// </summary>
        public LineaAlbaranDto NewLineaAlbaran()
        {
            return LineaAlbaranFactory.CreateLineaAlbaran().ProjectedAs<LineaAlbaranDto>(TypeAdapter);
        }

        /// <summary>
        /// Blank invoice DTO for the editor, with its state set to the stored EstadoFactura with id
        /// 1, the same state CreateFactura assigns.
        /// </summary>
        public FacturaComercialDto NewFactura()
        {
            FacturaComercialDto factura = FacturaComercialFactory.CreateFacturaComercial().ProjectedAs<FacturaComercialDto>(TypeAdapter);
            factura.Estado = RepositoryFactory.GetById<EstadoFactura>(1).ProjectedAs<EstadoFacturaDto>(TypeAdapter);
             return factura;
        }

        /// <summary>
        /// Takes the currency of the first billing-settings row found for the company. When there
        /// is no such row, or it has no currency, the Moneda with id 1 is used instead.
        /// </summary>
        public override MonedaDto GetMonedaPorDefecto(EmpresaDto empresa)
        {
            Moneda moneda = RepositoryFactory.GetAllMatching(new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id)).Select(c => c.Moneda).FirstOrDefault();

            return (moneda != null) ? moneda.ProjectedAs<MonedaDto>(TypeAdapter) : RepositoryFactory.GetById<Moneda>(1).ProjectedAs<MonedaDto>(TypeAdapter);
        }

        /// <summary>
        /// Chooses a default series in three steps and stops at the first that finds one. First,
        /// the series of the client's OfertaComercial with the highest Id that has a series. Next,
        /// the series marked Predeterminada in the company's billing settings. Last, the series of
        /// the company's highest-Id OfertaComercial with a series. Example: a client with no
        /// offers, in a company with no default series but offers 3 and 9 carrying series, gets
        /// offer 9's series. Returns null when all three steps fail.
        /// </summary>
        public override SerieComercialDto GetSerieComercialByDefault(ClienteDto cliente, EmpresaDto empresa)
        {
            SerieComercial serie = null;

            if (cliente != null)
            {
                var ofertas = RepositoryFactory.GetAllMatching(
                    new DirectSpecification<OfertaComercial>(
                        x => x.Cliente.Id == cliente.Id && x.SerieComercial != null)).OrderByDescending(x => x.Id);

                if (ofertas.Count() != 0)
                    serie = ofertas.Select(x => x.SerieComercial).FirstOrDefault();
                else
                    serie = null;
            }

            // Only the company's first billing-settings row is consulted. Among its series the
            // first marked Predeterminada wins, and if none is marked, serie stays null.
            if (serie == null && empresa != null)
            {
                var series = RepositoryFactory.GetAllMatching(new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id))
                    .Select(c => c.SeriesComerciales).FirstOrDefault();
                if (series != null && series.Count > 0)
                    serie = series.Where(x => x.Predeterminada).FirstOrDefault();
            }

            if (serie == null && empresa != null)
            {
                var ofertas = RepositoryFactory.GetAllMatching(
                    new DirectSpecification<OfertaComercial>(
                        x => x.Empresa.Id == empresa.Id && x.SerieComercial != null)).OrderByDescending(x => x.Id);

                if (ofertas.Count() != 0)
                    serie = ofertas.Select(x => x.SerieComercial).FirstOrDefault();
                else
                    serie = null;
            }

            return (serie != null) ? serie.ProjectedAs<SerieComercialDto>(TypeAdapter) : null;
        }


        /// <summary>
        /// The next code is one more than the largest code that parses as an int among notes of the
        /// same company and series; codes that don't parse are ignored. Example: codes "7", "A3"
        /// and "12" give 13, while no notes, or none numeric, give 1.
        /// </summary>
        public override int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie)
        {
            var albaranes = RepositoryFactory.GetAllMatching(new DirectSpecification<AlbaranComercial>(x => x.Empresa.Id == empresa.Id &&
                x.SerieComercial.Id == serie.Id)).Select(x => x.Codigo).ToList();

            int maxCodigo = 0;

            if (albaranes != null && albaranes.Count >= 0)
            {
                foreach (var s in albaranes)
                {
                    int n;
                    if (int.TryParse(s, out n))
                        maxCodigo = maxCodigo > n ? maxCodigo : n;
                }
            }

            return maxCodigo + 1;
        }

        /// <summary>
        /// Only note types flagged AplicarEnAlbaran are offered for delivery notes.
        /// </summary>
        public override IList<TipoNotaDto> GetTiposNota()
        {
            var spec = new DirectSpecification<TipoNota>(x => x.AplicarEnAlbaran);
            return RepositoryFactory.GetAllMatching(spec)
                .ProjectedAsCollection<TipoNota, Ralrolio.Evolution.Application.Dto.Clientes.TipoNotaDto>();
        }

        /// <summary>
        /// Series come from the company's first billing-settings row and are narrowed to those with
        /// Ventas set. With no such row, an empty list is returned rather than null.
        /// </summary>
        public override IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa)
        {
            var spec = new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);
            IList<SerieComercial> series = RepositoryFactory.GetAllMatching(spec)
                .Select(c => c.SeriesComerciales).FirstOrDefault();
            if (series == null) return new List<SerieComercialDto>();
            return series.Where(c => c.Ventas).ProjectedAsCollection<SerieComercial, SerieComercialDto>();
        }

        /// <summary>
        /// All warehouses of the company, with no further filter.
        /// </summary>
        public IList<AlmacenDto> GetAlmacenes(EmpresaDto empresa)
        {
            var spec = new DirectSpecification<Almacen>(x => x.Empresa.Id == empresa.Id);
            IList<AlmacenDto> almacenes = RepositoryFactory.GetAllMatching(spec).ProjectedAsCollection<Almacen, AlmacenDto>();
            return almacenes;
        }

        /// <summary>
        /// Loads every note of the company and projects each one to its list DTO. The result is a
        /// new list, empty when the company has no notes.
        /// </summary>
        public IList<AlbaranComercialListDto> GetAllAlbaranesComercialesByEmpresa(EmpresaDto Empresa)
        {
            var spec = new DirectSpecification<AlbaranComercial>(x => x.Empresa.Id == Empresa.Id); 

            IList<AlbaranComercial> albaranes = RepositoryFactory.GetAllMatching(spec).ToList();
            List<AlbaranComercialListDto> retVal = new List<AlbaranComercialListDto>();
            foreach (AlbaranComercial o in albaranes)
            {
                AlbaranComercialListDto dto = o.ProjectedAs<AlbaranComercialListDto>();
                retVal.Add(dto);
            }
            return retVal;
        }

        public IList<EstadoAlbaranDto> GetEstados()
        {
            return RepositoryFactory.GetAll<EstadoAlbaran>().ProjectedAsCollection<EstadoAlbaran, EstadoAlbaranDto>();
        }

        /// <summary>
        /// All orders of the client, whatever their company, projected to DTOs.
        /// </summary>
        public IList<PedidoComercialDto> GetPedidosPorCliente(ClienteDto cliente)
        {
            var spec = new DirectSpecification<PedidoComercial>(x => x.Cliente.Id == cliente.Id);
            return RepositoryFactory.GetAllMatching(spec)
                .ProjectedAsCollection<PedidoComercial, PedidoComercialDto>();
        }

        /// <summary>
        /// Builds the per-line listing. Only the company filter goes to the repository; client,
        /// series and code range are applied in memory to the loaded notes. Article, amount,
        /// pending quantity, date and warehouse are then checked per line. A zero amount or
        /// pending-quantity bound, a null reference and an empty code bound each mean no limit.
        /// </summary>
        public IList<LineaAlbaranListadoDto> GetListadoLineasAlbaran(EmpresaDto empresa, ClienteDto cliente, SerieComercialDto serie, string albaranDesde, string albaranHasta,
            ArticuloDto articulo, double importeDesde, double importeHasta, int cantidadPendienteDesde, int CantidadPendienteHasta, DateTime fechaEntregaOfertadaDesde,
            DateTime fechaEntregaOfertadaHasta, AlmacenDto almacen)
        {
            var albaranesSpec = new DirectSpecification<AlbaranComercial>(c => c.Empresa.Id == empresa.Id);
            var albaranes = RepositoryFactory.GetAllMatching(albaranesSpec).ToList();

            var retVal = new List<LineaAlbaranListadoDto>();
            // An empty bound or "0" becomes the extreme int value. Any other bound must parse as
            // an int, or int.Parse throws before any filtering happens. Example: albaranDesde "10"
            // with an empty albaranHasta keeps codes 10, 11 and up and drops "9".
            int numAlbaranDesde = string.IsNullOrEmpty(albaranDesde) || albaranDesde == "0" ? int.MinValue : int.Parse(albaranDesde);
            int numAlbaranHasta = string.IsNullOrEmpty(albaranHasta) || albaranHasta == "0" ? int.MaxValue : int.Parse(albaranHasta);
            // When a bound is given, notes whose code is empty, not all digits or too long for an
            // int are excluded. A bound of "0" is not empty, so it still excludes those codes, even
            // though it imposes no numeric limit.
            var listado = albaranes.Where(c => (cliente == null || (c.Cliente != null && c.Cliente.Id == cliente.Id)) &&
                (serie == null || (c.SerieComercial != null && c.SerieComercial.Id == serie.Id)) &&
                (string.IsNullOrEmpty(albaranDesde) || (c.Codigo.All(char.IsDigit) && int.TryParse(c.Codigo, out int codigoDesde) && codigoDesde >= numAlbaranDesde)) &&
                (string.IsNullOrEmpty(albaranHasta) || (c.Codigo.All(char.IsDigit) && int.TryParse(c.Codigo, out int codigoHasta) && codigoHasta <= numAlbaranHasta)))
                .Select(c => new { Codigo = c.Codigo,
                                    ClienteString = c.Cliente == null ? string.Empty : string.Format("{0} - {1}", c.Cliente.Codigo, c.Cliente.Nombre),
                                    SerieComercialString = c.SerieComercial != null ? 
                                        c.SerieComercial.ToString()
                                        : string.Empty,
                                    Lineas = c.Lineas != null ? c.Lineas : null,
                                    c.FechaEntrega
                                });
            
            // Lines of each matching note are filtered one by one. Pending quantity is Cantidad
            // minus CantidadEntregada: with 10 and 4 it is 6, which a pending range of 5 to 8
            // keeps. A note with no FechaEntrega passes each date bound on its own. It is dropped
            // only when the start is not DateTime.MinValue and the end is not DateTime.MaxValue.
            foreach (var item in listado)
            {
                if (item.Lineas != null)
                {
                    foreach (var linea in item.Lineas)
                    {
                        if ((articulo == null || (linea.Articulo != null && linea.Articulo.Id == articulo.Id)) &&
                        (importeDesde == 0 || linea.Importe.CompareTo(importeDesde) >= 0) &&
                        (importeHasta == 0 || linea.Importe.CompareTo(importeHasta) <= 0) &&
                        (cantidadPendienteDesde == 0 || (linea.Cantidad - linea.CantidadEntregada).CompareTo(cantidadPendienteDesde) >= 0) &&
                        (CantidadPendienteHasta == 0 || (linea.Cantidad - linea.CantidadEntregada).CompareTo(CantidadPendienteHasta) <= 0) &&
                        (!item.FechaEntrega.HasValue || fechaEntregaOfertadaDesde <= item.FechaEntrega.Value) &&
                        (!item.FechaEntrega.HasValue || fechaEntregaOfertadaHasta >= item.FechaEntrega.Value) &&
                        (fechaEntregaOfertadaDesde == DateTime.MinValue || fechaEntregaOfertadaHasta == DateTime.MaxValue || item.FechaEntrega.HasValue) &&
                        (almacen == null || (almacen != null && linea.AlmacenSalida != null && linea.AlmacenSalida.Id == almacen.Id)))
                        {
                            // Text columns stay empty for zero values: delivered, IVA, warranty
                            // and surcharge show blank at 0. Pending shows blank when more was
                            // delivered than ordered, for example 10 ordered and 12 delivered.
                            LineaAlbaranListadoDto o = new LineaAlbaranListadoDto();
                            o.Cliente = item.ClienteString;
                            o.SerieComercial = item.SerieComercialString;
                            o.NumeroAlbaran = item.Codigo;
                            o.Articulo = linea.Articulo != null ? string.Format("{0} - {1}", linea.Articulo.Codigo, linea.DescripcionArticulo) : string.Empty;
                            o.Precio = linea.Precio;
                            o.Importe = linea.Importe;
                            o.Cantidad = linea.Cantidad;
                            o.CantidadEntregada = linea.CantidadEntregada != 0 ? linea.CantidadEntregada.ToString() : string.Empty;
                            o.CantidadPendiente = linea.Cantidad >= linea.CantidadEntregada ? (linea.Cantidad - linea.CantidadEntregada).ToString() : string.Empty;
                            o.IVA = linea.IVAUsado != 0 ? linea.IVAUsado.ToString() : string.Empty;
                            o.Garantia = linea.Garantia != 0 ? linea.Garantia.ToString() : string.Empty;
                            o.RecargoEquivalencia = linea.RecargoEquivalencia != 0 ? linea.RecargoEquivalencia.ToString() : string.Empty;
                            o.FechaEntregaOfertada = item.FechaEntrega;
                            o.AlmacenSalida = (linea.AlmacenSalida != null) ? string.Format("{0} - {1}", linea.AlmacenSalida.Codigo, linea.AlmacenSalida.Nombre) : string.Empty;

                            retVal.Add(o);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds the per-note listing. Company, exact code and the FechaOferta range go to the
        /// repository, with notes lacking FechaOferta passing the range; client and series are
        /// applied in memory. Each matching note is listed even when no line passes the article
        /// filter, in which case its Lineas list is empty.
        /// </summary>
        public IList<AlbaranComercialListadoDto> GetListadoAlbaranesComerciales(EmpresaDto empresa, ClienteDto cliente, SerieComercialDto serie, string numeroAlbaran,
            DateTime fechaDesde, DateTime fechaHasta, ArticuloDto articulo)
        {
            // An empty number matches every code; otherwise the code must equal it exactly as
            // text, so "7" does not match "007".
            var albaranesSpec = new DirectSpecification<AlbaranComercial>(c => c.Empresa.Id == empresa.Id &&
                (string.IsNullOrEmpty(numeroAlbaran) ? true : c.Codigo.CompareTo(numeroAlbaran) == 0) &&
                (!c.FechaOferta.HasValue || c.FechaOferta.Value >= fechaDesde) && (!c.FechaOferta.HasValue || c.FechaOferta <= fechaHasta));
            var albaranes = RepositoryFactory.GetAllMatching(albaranesSpec).ToList();

            var retVal = new List<AlbaranComercialListadoDto>();
            var listado = albaranes.Where(c => (cliente == null || (c.Cliente != null && c.Cliente.Id == cliente.Id)) &&
                (serie == null || (c.SerieComercial != null && c.SerieComercial.Id == serie.Id)))
                .Select(c => new
                {
                    Codigo = c.Codigo,
                    ClienteString = c.Cliente == null ? string.Empty : string.Format("{0} - {1}", c.Cliente.Codigo, c.Cliente.Nombre),
                    SerieComercialString = c.SerieComercial != null ? 
                        c.SerieComercial.ToString()
                        : string.Empty,
                    Lineas = c.Lineas
                });

            foreach (var item in listado)
            {
                AlbaranComercialListadoDto a = new AlbaranComercialListadoDto();
                a.Cliente = item.ClienteString;
                a.Codigo = item.Codigo;
                a.SerieComercial = item.SerieComercialString;
                a.Lineas = new List<LineaAlbaranListadoDto>();

                foreach (LineaAlbaran linea in item.Lineas)
                {
                    if ((articulo == null || (linea.Articulo != null && linea.Articulo.Id == articulo.Id)))
                    {
                        // Line rows carry only the warehouse name, quantity, article, offered
                        // date, amount and price. The article text here is built from the
                        // article's Id and the line's description.
                        a.Lineas.Add(new LineaAlbaranListadoDto
                        {
                            AlmacenSalida = linea.AlmacenSalida == null ? string.Empty : linea.AlmacenSalida.Nombre,
                            Cantidad = linea.Cantidad,
                            Articulo = linea.Articulo == null ? string.Empty : string.Format("{0} - {1}", linea.Articulo.Id, linea.DescripcionArticulo),
                            FechaEntregaOfertada = linea.FechaEntregaOfertada,
                            Importe = linea.Importe,
                            Precio = linea.Precio
                        });
                    }
                }
        
                retVal.Add(a);
            }

            return retVal;
        }

        #region Entity Conversion
        /// <summary>
        /// Rebuilds one note line from its DTO. New lines come from the factory and existing ones
        /// are loaded by id; values are then copied and each reference is reloaded by id, with null
        /// kept null. The line's notes are emptied and rebuilt through NotaEntityFromDto.
        /// </summary>
        private LineaAlbaran LineaAlbaranEntityFromDto(LineaAlbaranDto lineaAlbaran)
        {
            LineaAlbaran linea;
            if (lineaAlbaran.IsNew)
                linea = LineaAlbaranFactory.CreateLineaAlbaran();
            else
                linea = RepositoryFactory.GetById<LineaAlbaran>(lineaAlbaran.Id);

            linea = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(linea, lineaAlbaran);
            linea.AlmacenSalida = (lineaAlbaran.AlmacenSalida != null) ? RepositoryFactory.GetById<Almacen>(lineaAlbaran.AlmacenSalida.Id) : null;
            linea.Articulo = (lineaAlbaran.Articulo != null) ? RepositoryFactory.GetById<Articulo>(lineaAlbaran.Articulo.Id) : null;
            linea.Notas.Clear();
            foreach (NotaDto notaDto in lineaAlbaran.Notas)
            {
                Nota nota = NotaEntityFromDto(notaDto);
                linea.Notas.Add(nota);
            }

            linea.Representante1 = (lineaAlbaran.Representante1 != null) ? RepositoryFactory.GetById<RepresentanteComercial>(lineaAlbaran.Representante1.Id) : null;
            linea.Representante2 = (lineaAlbaran.Representante2 != null) ? RepositoryFactory.GetById<RepresentanteComercial>(lineaAlbaran.Representante2.Id) : null;
            linea.Representante3 = (lineaAlbaran.Representante3 != null) ? RepositoryFactory.GetById<RepresentanteComercial>(lineaAlbaran.Representante3.Id) : null;

            linea.Estado = (lineaAlbaran.Estado != null) ? RepositoryFactory.GetById<EstadoLineaAlbaran>(lineaAlbaran.Estado.Id) : null;
            linea.IVA = (lineaAlbaran.IVA != null) ? RepositoryFactory.GetById<IVA>(lineaAlbaran.IVA.Id) : null;
            linea.IGIC = (lineaAlbaran.IGIC != null) ? RepositoryFactory.GetById<IGIC>(lineaAlbaran.IGIC.Id) : null;

            // When the DTO carries a linked order line, the stored order line is loaded and
            // overwritten with the DTO's copy of it. Changes made to that order line on the DTO,
            // such as its served quantity, therefore reach the entity. With no link on the DTO,
            // this code does not touch the line's link.
            if (lineaAlbaran.LineaPedidoAsociada != null)
            {
                linea.LineaPedidoAsociada = RepositoryFactory.GetById<LineaPedido>(lineaAlbaran.LineaPedidoAsociada.Id);
                linea.LineaPedidoAsociada = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(linea.LineaPedidoAsociada, lineaAlbaran.LineaPedidoAsociada);
            }
            return linea;
        }

        /// <summary>
        /// Only content and type are taken from the note DTO. An existing note is loaded by id
        /// first, so its other stored values stay as they were.
        /// </summary>
        private Nota NotaEntityFromDto(NotaDto nota)
        {
            Nota notaEntity;
            if (nota.IsNew)
                notaEntity = NotaFactory.CreateNota();
            else
                notaEntity = RepositoryFactory.GetById<Nota>(nota.Id);

            notaEntity.Contenido = nota.Contenido;
            notaEntity.Tipo = (nota.Tipo != null) ? RepositoryFactory.GetById<TipoNota>(nota.Tipo.Id) : null;

            return notaEntity;
        }

        /// <summary>
        /// This builds the copy for Clone. Header values and references are carried over and notes
        /// are recreated. Each copied line is created new with the line's values, article and
        /// warehouse, new copies of its notes, and its representatives, state, IVA and IGIC.
        /// </summary>
        private AlbaranComercial CopiarAlbaranComercial(AlbaranComercial baseEntity)
        {
            AlbaranComercial albaran = AlbaranComercialFactory.CreateAlbaranComercial();
            albaran = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(albaran, baseEntity, true);

            albaran.Empresa = baseEntity.Empresa;
            albaran.SerieComercial = baseEntity.SerieComercial;
            albaran.Cliente = baseEntity.Cliente;
            albaran.Idioma = baseEntity.Idioma;
            albaran.Moneda = baseEntity.Moneda;
            albaran.FormaPago = baseEntity.FormaPago;
            albaran.TipoEfecto = baseEntity.TipoEfecto;
            albaran.TarifaPrecios = baseEntity.TarifaPrecios;
            albaran.TarifaDescuentos = baseEntity.TarifaDescuentos;
            albaran.ViaEnvio = baseEntity.ViaEnvio;
            albaran.Representante1 = baseEntity.Representante1;
            albaran.Representante2 = baseEntity.Representante2;
            albaran.Representante3 = baseEntity.Representante3;
            albaran.AlmacenOrigen = baseEntity.AlmacenOrigen;
            albaran.DomicilioDestino = baseEntity.DomicilioDestino;

            foreach (var nota in baseEntity.Notas)
            {
                albaran.Notas.Add(CopiarNota(nota));
            }


            // The copy keeps the source's state rather than the default state NewDto assigns.
            albaran.Estado = baseEntity.Estado;
            foreach (LineaAlbaran lineaAlbaran in baseEntity.Lineas)
            {
                LineaAlbaran nuevaLinea = LineaAlbaranFactory.CreateLineaAlbaran();
                nuevaLinea = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(nuevaLinea, lineaAlbaran, true);
                nuevaLinea.Articulo = lineaAlbaran.Articulo;
                nuevaLinea.AlmacenSalida = lineaAlbaran.AlmacenSalida;
                foreach (var nota in lineaAlbaran.Notas)
                {
                    nuevaLinea.Notas.Add(CopiarNota(nota));
                }
                // Article and warehouse reuse the source line's own objects, whereas
                // representatives, state, IVA and IGIC are reloaded by id.
                nuevaLinea.Representante1 = lineaAlbaran.Representante1 != null ? RepositoryFactory.GetById<RepresentanteComercial>(lineaAlbaran.Representante1.Id) : null;
                nuevaLinea.Representante2 = lineaAlbaran.Representante2 != null ? RepositoryFactory.GetById<RepresentanteComercial>(lineaAlbaran.Representante2.Id) : null;
                nuevaLinea.Representante3 = lineaAlbaran.Representante3 != null ? RepositoryFactory.GetById<RepresentanteComercial>(lineaAlbaran.Representante3.Id) : null;
                nuevaLinea.Estado = lineaAlbaran.Estado != null ? RepositoryFactory.GetById<EstadoLineaAlbaran>(lineaAlbaran.Estado.Id) : null;
                nuevaLinea.IVA = lineaAlbaran.IVA != null ? RepositoryFactory.GetById<IVA>(lineaAlbaran.IVA.Id) : null;
                nuevaLinea.IGIC = lineaAlbaran.IGIC != null ? RepositoryFactory.GetById<IGIC>(lineaAlbaran.IGIC.Id) : null;
                albaran.Lineas.Add(nuevaLinea);
            }
            return albaran;
        }

        /// <summary>
        /// Creates a new note with the same content and its type reloaded by id; the source note is
        /// left as it is and not shared with the copy.
        /// </summary>
        private Nota CopiarNota(Nota nota)
        {
            var newNota = NotaFactory.CreateNota();
            newNota.Tipo = nota.Tipo != null ? RepositoryFactory.GetById<TipoNota>(nota.Tipo.Id) : null;
            newNota.Contenido = nota.Contenido;
            return newNota;
        }
        #endregion       
        #endregion
    }
}
