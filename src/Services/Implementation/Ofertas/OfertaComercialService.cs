/*
 * Turns commercial offers into entities and back into DTOs for the billing layer, and builds an
 * order from an offer. EntityFromDto is the write path: it loads or creates the offer, copies
 * values from the DTO, and rebuilds the lines and their notes. It can also add a snapshot revision
 * or attach a new order built by CreatePedido, which calls the order service for the order code
 * and footer. The Copiar/Clone helpers make new offer entities that keep the same values and
 * references as an existing offer, and Clone exposes that copy as a DTO. The lookup methods pick
 * defaults for currency, series and next code, and build listing rows from the stored offers.
 */
namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ralrolio.Core.Application;
    using Ralrolio.Core.Application.Dto;
    using Ralrolio.Core.Domain.Specification;
    using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
    using Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas;
    using Ralrolio.Evolution.Domain.Entities.Maestros;
    using Ralrolio.Evolution.Domain.Factories.Maestros;
    using Ralrolio.Evolution.Domain.Entities.Clientes;
    using Ralrolio.Evolution.Domain.Entities.Facturacion;
    using Ralrolio.Evolution.Application.Dto.Clientes;
    using Ralrolio.Evolution.Application.Dto.Empresas;
    using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
    using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
    using Ralrolio.Evolution.Application.Dto.Maestros;
    using Ralrolio.Evolution.Application.Services.Implementation.Facturacion.Ventas;
    using Ralrolio.Core.Domain;
    using Ralrolio.Core.Application.Authorization.Interfaces;
    using Ralrolio.Evolution.Domain.Business.Interfaces;
    using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;
    using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Ofertas;
    using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;

    /// <summary>
    /// Offer service built on the shared CicloOPFService base, which receives the repository,
    /// adapter, authorization, duplicate and stock services from the constructor; the overrides
    /// here supply the offer-specific entity mapping, validation, numbering and defaults.
    /// </summary>
    public class OfertaComercialService : CicloOPFService<OfertaComercial, OfertaComercialDto, OfertaComercialListDto>, IOfertaComercialService
    {
        /// <summary>
        /// Order service used only when an order is built from an offer, to get the next order code
        /// and to calculate the order footer.
        /// </summary>
        public IPedidoComercialService PedidoComercialService { get; set; }

        /// <summary>
        /// Permission name returned to the base class for create, update and delete access to
        /// offers.
        /// </summary>
        protected override string CrudPermission
        {
            get { return "CrudOfertaComercial"; }
        }

        /// <summary>
        /// Permission name returned to the base class for read access to offers.
        /// </summary>
        protected override string ReadPermission
        {
            get { return "AccesoOfertaComercial"; }
        }

        public OfertaComercialService(
            IRepositoryFactory repositoryFactory,
            ITypeAdapter typeAdapter,
            IAuthorizationManager authorizationManager,
            IEntityDuplicateChecker duplicateChecker,
            ICalculoStockService calculoStockService,
            IPedidoComercialService pedidoComercialService)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker, calculoStockService)
        {
            this.PedidoComercialService = pedidoComercialService;
        }

        public override OfertaComercialDto NewDto()
        {
            // The factory gives a blank offer, which is projected to a DTO before the state is
            // filled in.
            OfertaComercialDto result = OfertaComercialFactory.CreateOfertaComercial().ProjectedAs<OfertaComercialDto>(this.TypeAdapter);
            // New offers start with the EstadoOferta stored under Id 1, loaded from the repository
            // so the DTO carries its real data.
            result.Estado = this.RepositoryFactory.GetById<EstadoOferta>(1).ProjectedAs<EstadoOfertaDto>(this.TypeAdapter);
            return result;
        }

        public override OfertaComercial EntityFromDto(OfertaComercialDto dto)
        {
            // A new DTO gets a fresh entity from the factory; an existing one reloads the stored
            // offer by Id, so the values below are applied to the tracked entity rather than a
            // detached copy.
            OfertaComercial entity = dto.IsNew ? OfertaComercialFactory.CreateOfertaComercial() : this.RepositoryFactory.GetById<OfertaComercial>(dto.Id);

            // The shared header fields are filled by the base class first; the replicator then
            // copies the remaining values from the DTO, so if both touch the same property the
            // replicator's value is the one kept.
            entity = base.EntityCicloOPFFromDto(entity, dto);

            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entity, dto);

            // The state is reloaded by Id instead of taken from the DTO; a null state in the DTO
            // clears it on the entity.
            entity.Estado = dto.Estado == null ? null : this.RepositoryFactory.GetById<EstadoOferta>(dto.Estado.Id);

            // Lines are replaced as a whole: the collection is emptied and rebuilt from the DTO,
            // so a line missing from the DTO is no longer in the offer.
            if (entity.Lineas != null)
                entity.Lineas.Clear();
            foreach (LineaOfertaDto itemDtoLinea in dto.Lineas)
            {
                LineaOferta line = LineaOfertaEntityFromDto(itemDtoLinea);
                entity.Lineas.Add(line);
            }
            // The revision copy is made after the DTO values and the rebuilt lines are applied, so
            // the snapshot holds the values being saved now, not the ones stored before.
            if (dto.GenerarRevision)
            {
                OfertaComercial revision = CopiarOfertaComercial(entity);
                entity.Revisiones.Add(revision);
            }

            // The order is built from the DTO, not from the entity, so it takes the lines and
            // notes exactly as the caller sent them.
            if (dto.CrearPedido)
                entity.Pedido = CreatePedido(dto);

            return entity;
        }

        public override OfertaComercialDto Clone(int entityId)
        {
            // Clone loads the source offer, copies it, and returns the copy only as a DTO; nothing
            // here saves the copy.
            OfertaComercial oferta = this.RepositoryFactory.GetById<OfertaComercial>(entityId);

            OfertaComercial result = CopiarOfertaComercial(oferta);
            // Empresa is not among the references CopiarOfertaComercial assigns, so it is taken
            // from the source offer here.
            result.Empresa = oferta.Empresa;

            return result.ProjectedAs<OfertaComercialDto>(this.TypeAdapter);
        }

        protected override bool Validate(OfertaComercial entity)
        {
            var result = new Ralrolio.Evolution.Domain.Validation.Facturacion.Ventas.OfertaComercialValidator().Validate(entity);
            // A validator that returns no result counts as failed validation.
            return result != null ? result.IsValid : false;
        }

        #region Privados

        /// <summary>
        /// Maps one offer line DTO to an entity with the same load-or-create rule as the offer,
        /// reloading each referenced entity by Id and rebuilding the line's notes.
        /// </summary>
        private LineaOferta LineaOfertaEntityFromDto(LineaOfertaDto lineaOferta)
        {
            LineaOferta entity = lineaOferta.IsNew ? LineaOfertaFactory.CreateLineaOferta() : this.RepositoryFactory.GetById<LineaOferta>(lineaOferta.Id);

            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entity, lineaOferta);

            // Each reference is reloaded by the Id in the DTO; a null reference in the DTO leaves
            // the line without it.
            entity.AlmacenSalida = lineaOferta.AlmacenSalida == null ? null : this.RepositoryFactory.GetById<Almacen>(lineaOferta.AlmacenSalida.Id);
            entity.Articulo = lineaOferta.Articulo == null ? null : this.RepositoryFactory.GetById<Articulo>(lineaOferta.Articulo.Id);
            entity.Representante1 = lineaOferta.Representante1 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(lineaOferta.Representante1.Id);
            entity.Representante2 = lineaOferta.Representante2 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(lineaOferta.Representante2.Id);
            entity.Representante3 = lineaOferta.Representante3 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(lineaOferta.Representante3.Id);
            entity.IVA = lineaOferta.IVA == null ? null : this.RepositoryFactory.GetById<IVA>(lineaOferta.IVA.Id);
            entity.IGIC = lineaOferta.IGIC == null ? null : this.RepositoryFactory.GetById<IGIC>(lineaOferta.IGIC.Id);

            // The line's notes are replaced as a whole, as the offer's lines are, so notes missing
            // from the DTO are dropped.
            if (entity.Notas != null)
                entity.Notas.Clear();
            foreach (NotaDto notaDto in lineaOferta.Notas)
            {
                Nota nota = NotaEntityFromDto(notaDto);
                entity.Notas.Add(nota);
            }

            return entity;
        }

        /// <summary>
        /// Builds a footer entity from a footer DTO; used only for the footer that the order
        /// service calculates in CreatePedido.
        /// </summary>
        private PieCicloOPF PieEntityFromDto(PieCicloOPFDto pieDto)
        {
            PieCicloOPF entity = pieDto.IsNew ? PieCicloOPFFactory.CreatePieCicloOPF() : this.RepositoryFactory.GetById<PieCicloOPF>(pieDto.Id);

            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entity, pieDto);

            // Both footer collections are emptied and rebuilt, so an existing footer ends up with
            // exactly the amount and retention rows of the DTO.
            entity.PieImporte.Clear();
            foreach (PieLineaImporteDto item in pieDto.PieImporte)
            {
                // Each row is created or reloaded by the same IsNew rule as the parent, then
                // receives its values from the DTO.
                PieLineaImporte ent = item.IsNew ? PieLineaImporteFactory.CreatePieLineaImporte() : this.RepositoryFactory.GetById<PieLineaImporte>(item.Id);
                ent = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(ent, item);
                entity.PieImporte.Add(ent);
            }

            entity.PieRetencion.Clear();
            foreach (PieLineaRetencionDto item in pieDto.PieRetencion)
            {
                PieLineaRetencion ent = item.IsNew ? PieLineaRetencionFactory.CreatePieLineaRetencion() : this.RepositoryFactory.GetById<PieLineaRetencion>(item.Id);
                ent = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(ent, item);
                entity.PieRetencion.Add(ent);
            }
            return entity;
        }

        /// <summary>
        /// Only the content and the type are taken from the note DTO; the type is reloaded by Id.
        /// </summary>
        private Nota NotaEntityFromDto(NotaDto nota)
        {
            Nota entity = nota.IsNew ? NotaFactory.CreateNota() : this.RepositoryFactory.GetById<Nota>(nota.Id);

            entity.Contenido = nota.Contenido;
            entity.Tipo = nota.Tipo == null ? null : this.RepositoryFactory.GetById<TipoNota>(nota.Tipo.Id);

            return entity;
        }

        /// <summary>
        /// Builds a new order from the offer DTO. It copies the header values and references, the
        /// notes whose type applies to orders, and every line, then calculates the footer through
        /// the order service.
        /// </summary>
        private PedidoComercial CreatePedido(OfertaComercialDto oferta)
        {
            PedidoComercial pedido = PedidoComercialFactory.CreatePedidoComercial();

            // The order code is the order service's next numeric code for the offer's company and
            // series, stored as text.
            pedido.Codigo = this.PedidoComercialService.GetNextCodigo(oferta.Empresa, oferta.SerieComercial).ToString();
            pedido.Descripcion = oferta.Descripcion;
            pedido.Empresa = oferta.Empresa == null ? null : this.RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Empresas.Empresa>(oferta.Empresa.Id);
            pedido.DtoAdicional1 = oferta.DtoAdicional1;
            pedido.DtoAdicional2 = oferta.DtoAdicional2;
            pedido.DtoArticulo = oferta.DtoArticulo;
            pedido.DtoComercial1 = oferta.DtoComercial1;
            pedido.DtoComercial2 = oferta.DtoComercial2;
            pedido.DtoImporteAbono = oferta.DtoImporteAbono;
            pedido.DtoImporteAnticipo = oferta.DtoImporteAnticipo;
            pedido.DtoProntoPago = oferta.DtoProntoPago;
            pedido.Rappel = oferta.Rappel;
            pedido.RappelAdicional = oferta.RappelAdicional;
            pedido.RecFinanciacion = oferta.RecFinanciacion;
            pedido.RecIVA = oferta.RecIVA;
            pedido.RecPortes = oferta.RecPortes;
            pedido.RecRecargoEquivalencia = oferta.RecRecargoEquivalencia;
            pedido.FechaEntrega = oferta.FechaEntrega;
            pedido.FechaGrabado = oferta.FechaGrabado;
            pedido.FechaOferta = oferta.FechaOferta;
            pedido.Observaciones = oferta.Observaciones;
            pedido.Referencia = oferta.Referencia;
            pedido.UsuarioGrabado = oferta.UsuarioGrabado;
            // The last-modified time is the server's local clock at build time, not any time taken
            // from the offer.
            pedido.FechaUltimaModificacion = DateTime.Now;
            // New orders start with the EstadoPedido stored under Id 1.
            pedido.Estado = this.RepositoryFactory.GetById<EstadoPedido>(1);
            // Every reference below is reloaded by Id from the repository; a null reference on the
            // offer leaves the order without it.
            pedido.SerieComercial = oferta.SerieComercial == null ? null : this.RepositoryFactory.GetById<SerieComercial>(oferta.SerieComercial.Id);
            pedido.Cliente = oferta.Cliente == null ? null : this.RepositoryFactory.GetById<Cliente>(oferta.Cliente.Id);
            pedido.Moneda = oferta.Moneda == null ? null : this.RepositoryFactory.GetById<Moneda>(oferta.Moneda.Id);
            pedido.FormaPago = oferta.FormaPago == null ? null : this.RepositoryFactory.GetById<FormaPagoTercero>(oferta.FormaPago.Id);
            pedido.TarifaDescuentos = oferta.TarifaDescuentos == null ? null : this.RepositoryFactory.GetById<Tarifa>(oferta.TarifaDescuentos.Id);
            pedido.TarifaPrecios = oferta.TarifaPrecios == null ? null : this.RepositoryFactory.GetById<Tarifa>(oferta.TarifaPrecios.Id);
            pedido.Idioma = oferta.Idioma == null ? null : this.RepositoryFactory.GetById<Idioma>(oferta.Idioma.Id);
            pedido.TipoEfecto = oferta.TipoEfecto == null ? null : this.RepositoryFactory.GetById<TipoDocumento>(oferta.TipoEfecto.Id);
            pedido.Representante1 = oferta.Representante1 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(oferta.Representante1.Id);
            pedido.Representante2 = oferta.Representante2 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(oferta.Representante2.Id);
            pedido.Representante3 = oferta.Representante3 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(oferta.Representante3.Id);
            pedido.ViaEnvio = oferta.ViaEnvio == null ? null : this.RepositoryFactory.GetById<ViaEnvio>(oferta.ViaEnvio.Id);
            pedido.AlmacenOrigen = oferta.AlmacenOrigen == null ? null : this.RepositoryFactory.GetById<Almacen>(oferta.AlmacenOrigen.Id);
            pedido.DomicilioDestino = oferta.DomicilioDestino == null ? null : this.RepositoryFactory.GetById<DomicilioTercero>(oferta.DomicilioDestino.Id);
            pedido.TipoOperacionVentaIVA = oferta.TipoOperacionVentaIVA == null ? null : this.RepositoryFactory.GetById<TipoOperacionVentaIVA>(oferta.TipoOperacionVentaIVA.Id);
            pedido.TipoOperacionVentaIGIC = oferta.TipoOperacionVentaIGIC == null ? null : this.RepositoryFactory.GetById<TipoOperacionVentaIGIC>(oferta.TipoOperacionVentaIGIC.Id);

            //Solo pasa al pedido las notas cuyo tipo se aplica en Pedido
            foreach (NotaDto item in oferta.Notas)
            {
                if (item.Tipo != null)
                {
                    if (item.Tipo.AplicarEnPedido)
                    {
                        Nota nota = Ralrolio.Evolution.Domain.Factories.Maestros.NotaFactory.CreateNota();
                        nota.Tipo = item.Tipo == null ? null : this.RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Clientes.TipoNota>(item.Tipo.Id);
                        nota.Contenido = item.Contenido;
                        pedido.Notas.Add(nota);
                    }
                }
            }

            // Every offer line becomes an order line, whatever its notes are; only the notes
            // inside each line are filtered.
            foreach (LineaOfertaDto lineaDto in oferta.Lineas)
            {
                LineaPedido linea = CopyLineaOfertaToPedido(lineaDto);
                pedido.Lineas.Add(linea);
            }
            // The footer must be calculated after all lines are added, because the order is
            // projected to a DTO with its current lines and the order service calculates the
            // footer from that DTO; the result is then mapped back to an entity.
            pedido.Pie = PieEntityFromDto(this.PedidoComercialService.CalculatePie(pedido.ProjectedAs<PedidoComercialDto>(this.TypeAdapter)));

            return pedido;
        }

        public LineaOfertaDto NewLineaOferta()
        {
            // Blank offer line straight from the factory, with no repository lookups.
            return LineaOfertaFactory.CreateLineaOferta().ProjectedAs<LineaOfertaDto>(this.TypeAdapter);
        }

        public PedidoComercialDto NewPedido(EmpresaDto empresa)
        {
            // Blank order DTO with only the given company set; no code, state or series is filled
            // in here.
            PedidoComercialDto pedido = PedidoComercialFactory.CreatePedidoComercial().ProjectedAs<PedidoComercialDto>(this.TypeAdapter);
            pedido.Empresa = empresa;
            return pedido;
        }

        public override MonedaDto GetMonedaPorDefecto(EmpresaDto empresa)
        {
            // Takes the currency of the first billing settings record found for the company.
            Moneda moneda = this.RepositoryFactory.GetAllMatching<Domain.Entities.Facturacion.EmpresaFacturacion>(new DirectSpecification<Domain.Entities.Facturacion.EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id)).Select(c => c.Moneda).FirstOrDefault();
            // With no settings record or no currency on it, the Moneda stored under Id 1 is
            // returned instead.
            return moneda != null ? moneda.ProjectedAs<MonedaDto>(this.TypeAdapter) : this.RepositoryFactory.GetById<Moneda>(1).ProjectedAs<MonedaDto>(this.TypeAdapter);
        }

        /// <summary>
        /// Picks a default series in three steps, each tried only if the ones before found nothing:
        /// the client's last offer, then the company's predetermined series, then the company's
        /// last offer.
        /// </summary>
        public override SerieComercialDto GetSerieComercialByDefault(ClienteDto cliente, EmpresaDto empresa)
        {
            SerieComercial serie = null;
            if (cliente != null)
            {
                // Only the client's offers that have a series count, and the one with the highest
                // Id is taken as the latest.
                DirectSpecification<OfertaComercial> where = new DirectSpecification<OfertaComercial>(x => x.Cliente.Id == cliente.Id && x.SerieComercial != null);
                var ofertas = this.RepositoryFactory.GetAllMatching<OfertaComercial>(where).OrderByDescending(x => x.Id);
                if (ofertas.Count() != 0)
                    serie = ofertas.Select(x => x.SerieComercial).FirstOrDefault();
            }
            //Mirar si coincide alguna por defecto de la empresa
            if (serie == null && empresa != null)
            {
                DirectSpecification<EmpresaFacturacion> whereEmpresa = new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);
                // Only the first billing settings record of the company is read, and from its
                // series the first one marked Predeterminada is taken.
                IList<SerieComercial> series = this.RepositoryFactory.GetAllMatching(whereEmpresa).Select(c => c.SeriesComerciales).FirstOrDefault();
                if (series != null && series.Count > 0)
                    serie = series.Where(x => x.Predeterminada).FirstOrDefault();
            }
            //Buscar la ultima usada por la empresa
            if (serie == null && empresa != null)
            {
                // Same search as for the client, across all the company's offers; for example, if
                // the client has no offers with a series and the company has no predetermined
                // series, the series of the company's offer with the highest Id is used.
                DirectSpecification<OfertaComercial> where = new DirectSpecification<OfertaComercial>(x => x.Empresa.Id == empresa.Id && x.SerieComercial != null);
                var ofertas = this.RepositoryFactory.GetAllMatching<OfertaComercial>(where).OrderByDescending(x => x.Id);
                if (ofertas.Count() != 0)
                    serie = ofertas.Select(x => x.SerieComercial).FirstOrDefault();
            }

            // Null when no step found a series, including when both client and company are null.
            return serie == null ? null : serie.ProjectedAs<SerieComercialDto>(this.TypeAdapter);
        }

        /// <summary>
        /// Next offer code for a company and series: the highest code that parses as an integer,
        /// plus one.
        /// </summary>
        public override int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie)
        {
            // Codes are read from every offer of the same company and series.
            var ofertas = this.RepositoryFactory.GetAll<OfertaComercial>().Where(c => c.Empresa.Id == empresa.Id && c.SerieComercial.Id == serie.Id).Select(c => c.Codigo);
            var codigos = ofertas.ToList();
            int codigo = 0;
            if (codigos != null && codigos.Count >= 0)
            {
                int n;
                // Non-numeric codes are skipped and the comparison is numeric, so codes "7", "12"
                // and "A3" give 12, and the method returns 13.
                foreach (var item in codigos)
                    if (int.TryParse(item, out n))
                        codigo = ((codigo > n) ? codigo : n);
            }
            // With no offers, or none with a numeric code, the result is 1.
            return codigo + 1;
        }

        public override PieCicloOPFDto CalculatePie(CicloOPFDto dto)
        {
            // The cast requires an OfertaComercialDto; any other CicloOPFDto throws
            // InvalidCastException. The base calculation then uses the offer's own lines.
            return base.CalculatePie<LineaOfertaDto>(dto, ((OfertaComercialDto)dto).Lineas);
        }

        public IList<OfertaComercialListDto> GetAllOfertasComercialesByEmpresa(EmpresaDto Empresa)
        {
            // Returns every offer of the company as a list DTO, without further filtering.
            DirectSpecification<OfertaComercial> whereEmpresa = new DirectSpecification<OfertaComercial>(x => x.Empresa.Id == Empresa.Id);
            var ofertasEncontradas = this.RepositoryFactory.GetAllMatching<OfertaComercial>(whereEmpresa).ToList();
            List<OfertaComercialListDto> listDtos = new List<OfertaComercialListDto>();
            foreach (var oferta in ofertasEncontradas)
            {
                var ofertaDto = oferta.ProjectedAs<OfertaComercialListDto>();
                listDtos.Add(ofertaDto);
            }

            return listDtos;
        }

        #region Comerciales

        /// <summary>
        /// Series for the company, read from its first billing settings record and limited to those
        /// flagged Ventas; an empty list when there is no record or no series.
        /// </summary>
        public override IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa)
        {
            DirectSpecification<EmpresaFacturacion> where = new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);
            IList<SerieComercial> series = this.RepositoryFactory.GetAllMatching(where).Select(c => c.SeriesComerciales).FirstOrDefault();

            if (series == null)
                return new List<SerieComercialDto>();

            return series.Where(c => c.Ventas).ProjectedAsCollection<SerieComercial, SerieComercialDto>();
        }

        public override IList<TipoNotaDto> GetTiposNota()
        {
            // Only note types flagged AplicarEnOferta are offered; CreatePedido separately filters
            // by AplicarEnPedido.
            DirectSpecification<TipoNota> where = new DirectSpecification<TipoNota>(x => x.AplicarEnOferta);
            return this.RepositoryFactory.GetAllMatching<TipoNota>(where).ProjectedAsCollection<TipoNota, TipoNotaDto>();
        }

        #endregion

        #region Listados
        public IList<EstadoOfertaDto> GetEstados()
        {
            // All offer states, unfiltered.
            return this.RepositoryFactory.GetAll<EstadoOferta>().ProjectedAsCollection<EstadoOferta, EstadoOfertaDto>();
        }

        /// <summary>
        /// Builds listing rows for a company's offers, filtered by optional client, series, exact
        /// code and an inclusive offer date range.
        /// </summary>
        public IList<OfertaComercialListadoDto> GetListadoOfertasComerciales(EmpresaDto empresa,
                                                                             ClienteDto cliente,
                                                                             SerieComercialDto serie,
                                                                             string numeroOferta,
                                                                             DateTime fechaOfertaDesde,
                                                                             DateTime fechaOfertaHasta)
        {
            // A null client or series, or an empty code, turns that filter off. The dates are
            // inclusive, and an offer with no FechaOferta passes both date bounds; for example,
            // with bounds 1 to 31 March, an offer dated 31 March and an undated one are both
            // listed.
            DirectSpecification<OfertaComercial> where = new DirectSpecification<OfertaComercial>(
                c => c.Empresa.Id == empresa.Id &&
                      ((cliente != null && c.Cliente.Id == cliente.Id) || cliente == null) &&
                      ((serie != null && c.SerieComercial.Id == serie.Id) || serie == null) &&
                      ((String.IsNullOrEmpty(numeroOferta) || c.Codigo.CompareTo(numeroOferta) == 0)) &&
                      ((c.FechaOferta.HasValue && c.FechaOferta.Value >= fechaOfertaDesde) || !c.FechaOferta.HasValue) &&
                      ((c.FechaOferta.HasValue && c.FechaOferta.Value <= fechaOfertaHasta) || !c.FechaOferta.HasValue));

            var ofertas = this.RepositoryFactory.GetAllMatching<OfertaComercial>(where).ToList();
            List<OfertaComercialListadoDto> ofertasListadosDto = new List<OfertaComercialListadoDto>();

            // The client and series checks are repeated in memory with null guards on the offer's
            // own references, so an offer with no client or series is excluded whenever that
            // filter is given.
            var group = from c in ofertas
                        where (cliente == null || (cliente != null && c.Cliente != null && c.Cliente.Id == cliente.Id))
                           && (serie == null || (serie != null && c.SerieComercial != null && c.SerieComercial.Id == serie.Id))
                        select new
                        {
                            c.Codigo,
                            ClienteString = c.Cliente == null ? String.Empty : String.Format("{0} - {1}", c.Cliente.Codigo, c.Cliente.Nombre),
                            SerieComercialString = c.SerieComercial != null ? c.SerieComercial.ToString() : String.Empty,
                            c.Lineas
                        };

            foreach (var item in group)
            {
                OfertaComercialListadoDto dto = new OfertaComercialListadoDto();
                dto.Cliente = item.ClienteString;
                dto.Codigo = item.Codigo;
                dto.SerieComercial = item.SerieComercialString;
                dto.Lineas = new List<LineaOfertaComercialListadoDto>();
                // Each listing row carries the offer's lines with display text, where the article
                // is shown as its Id followed by the line's description, or empty with no article.
                foreach (var line in item.Lineas)
                    dto.Lineas.Add(new LineaOfertaComercialListadoDto()
                    {
                        Almacen = line.AlmacenSalida == null ? String.Empty : line.AlmacenSalida.Nombre,
                        Cantidad = line.Cantidad,
                        Articulo = line.Articulo == null ? String.Empty : String.Format("{0} - {1}", line.Articulo.Id, line.DescripcionArticulo),
                        FechaEntrega = line.FechaEntregaOfertada,
                        Importe = line.Importe,
                        Precio = line.Precio
                    });
                // One row is added per remaining offer, in the order the repository returned them.
                ofertasListadosDto.Add(dto);
            }
            return ofertasListadosDto;
        }

        #endregion

        #region CopiarOferta

        /// <summary>
        /// Makes a new offer entity with the source's values, its discount and surcharge fields and
        /// its references, plus new copies of its notes and lines. Used both for Clone and for
        /// revisions.
        /// </summary>
        private OfertaComercial CopiarOfertaComercial(OfertaComercial baseEntity)
        {
            OfertaComercial newEntity = OfertaComercialFactory.CreateOfertaComercial();

            // The replicator in clone mode copies the plain values first; the fields and
            // references below are then set explicitly on the new entity.
            newEntity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(newEntity, baseEntity, cloneMode: true);

            newEntity.DtoAdicional1 = baseEntity.DtoAdicional1;
            newEntity.DtoAdicional2 = baseEntity.DtoAdicional2;
            newEntity.DtoArticulo = baseEntity.DtoArticulo;
            newEntity.DtoComercial1 = baseEntity.DtoComercial1;
            newEntity.DtoComercial2 = baseEntity.DtoComercial2;
            newEntity.DtoImporteAbono = baseEntity.DtoImporteAbono;
            newEntity.DtoImporteAnticipo = baseEntity.DtoImporteAnticipo;
            newEntity.DtoProntoPago = baseEntity.DtoProntoPago;
            newEntity.Rappel = baseEntity.Rappel;
            newEntity.RappelAdicional = baseEntity.RappelAdicional;
            newEntity.RecFinanciacion = baseEntity.RecFinanciacion;
            newEntity.RecIVA = baseEntity.RecIVA;
            newEntity.RecPortes = baseEntity.RecPortes;
            newEntity.RecRecargoEquivalencia = baseEntity.RecRecargoEquivalencia;

            // These references point to the same entities as the source; unlike the notes and
            // lines below, they are not copied.
            newEntity.SerieComercial = baseEntity.SerieComercial;
            newEntity.Cliente = baseEntity.Cliente;
            newEntity.Moneda = baseEntity.Moneda;
            newEntity.FormaPago = baseEntity.FormaPago;
            newEntity.Estado = baseEntity.Estado;
            newEntity.TarifaDescuentos = baseEntity.TarifaDescuentos;
            newEntity.TarifaPrecios = baseEntity.TarifaPrecios;
            newEntity.Idioma = baseEntity.Idioma;
            newEntity.TipoEfecto = baseEntity.TipoEfecto;
            newEntity.AlmacenOrigen = baseEntity.AlmacenOrigen;
            newEntity.DomicilioDestino = baseEntity.DomicilioDestino;
            newEntity.TipoOperacionVentaIVA = baseEntity.TipoOperacionVentaIVA;
            newEntity.TipoOperacionVentaIGIC = baseEntity.TipoOperacionVentaIGIC;

            // Header notes are recreated as new Nota objects with the type reloaded by Id, so the
            // copy never shares note entities with the source.
            foreach (Nota nota in baseEntity.Notas)
            {
                Nota notaModel = NotaFactory.CreateNota();
                notaModel.Tipo = nota.Tipo == null ? null : this.RepositoryFactory.GetById<TipoNota>(nota.Tipo.Id);
                notaModel.Contenido = nota.Contenido;
                newEntity.Notas.Add(notaModel);
            }

            // Each line is deep-copied through CloneLineaOferta, including its notes.
            foreach (LineaOferta baseLinea in baseEntity.Lineas)
                newEntity.Lineas.Add(CloneLineaOferta(baseLinea));

            return newEntity;
        }

        /// <summary>
        /// Copies an address: values through the replicator, then the type, street type, province,
        /// town and country through the entity's own setters rather than direct assignment.
        /// </summary>
        private Domicilio CloneDomicilioCliente(Domicilio toClone)
        {
            Domicilio ret = DomicilioFactory.CreateDomicilio();
            ret = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(ret, toClone, cloneMode: true);

            ret.AssignTipoDomicilio(toClone.DomicilioSocial);
            ret.TipoDireccion = toClone.TipoDireccion;
            ret.WithTipoVia(toClone.TipoVia);
            ret.CalificacionNumero = toClone.CalificacionNumero;
            ret.TipoNumero = toClone.TipoNumero;
            ret.WithProvincia(toClone.Provincia);
            ret.WithPoblacion(toClone.Poblacion);
            ret.AssignPais(toClone.Pais);

            return ret;
        }

        /// <summary>
        /// Copies a note's values into a new Nota, keeping the same type reference rather than
        /// reloading it.
        /// </summary>
        private Nota CloneNota(Nota toClone)
        {
            Nota ret = NotaFactory.CreateNota();
            ret = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(ret, toClone, cloneMode: true);

            ret.Tipo = toClone.Tipo;

            return ret;
        }

        /// <summary>
        /// Copies an offer line into a new entity. The article and warehouse stay the same
        /// references, the notes are copied one by one, and the representatives and taxes are
        /// reloaded by Id.
        /// </summary>
        private LineaOferta CloneLineaOferta(LineaOferta toClone)
        {
            LineaOferta ret = LineaOfertaFactory.CreateLineaOferta();
            ret = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(ret, toClone, cloneMode: true);

            ret.Articulo = toClone.Articulo;
            ret.AlmacenSalida = toClone.AlmacenSalida;

            foreach (Nota nota in toClone.Notas)
                ret.Notas.Add(CloneNota(nota));

            ret.Representante1 = toClone.Representante1 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante1.Id);
            ret.Representante2 = toClone.Representante2 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante2.Id);
            ret.Representante3 = toClone.Representante3 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante3.Id);
            ret.IVA = toClone.IVA == null ? null : this.RepositoryFactory.GetById<IVA>(toClone.IVA.Id);
            ret.IGIC = toClone.IGIC == null ? null : this.RepositoryFactory.GetById<IGIC>(toClone.IGIC.Id);

            return ret;
        }

        /// <summary>
        /// Builds an order line from an offer line DTO, with its IVA and IGIC reloaded by Id as in
        /// the offer line copy.
        /// </summary>
        private LineaPedido CopyLineaOfertaToPedido(LineaOfertaDto toClone)
        {
            // The replicator copies the line values from the DTO into a fresh order line before
            // the references are resolved below.
            LineaPedido ret = LineaPedidoFactory.CreateLineaPedido();
            ret = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(ret, toClone, cloneMode: true);

            // Article and warehouse are reloaded by Id from the DTO; a null in the DTO leaves the
            // order line without them.
            ret.Articulo = toClone.Articulo == null ? null : this.RepositoryFactory.GetById<Articulo>(toClone.Articulo.Id);

            ret.AlmacenSalida = toClone.AlmacenSalida == null ? null : this.RepositoryFactory.GetById<Almacen>(toClone.AlmacenSalida.Id);

            //Solo pasa al pedido las notas cuyo tipo se aplica en Pedido
            foreach (NotaDto item in toClone.Notas)
            {
                if (item.Tipo != null)
                {
                    if (item.Tipo.AplicarEnPedido)
                    {
                        Nota nota = Ralrolio.Evolution.Domain.Factories.Maestros.NotaFactory.CreateNota();
                        nota.Tipo = item.Tipo == null ? null : this.RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Clientes.TipoNota>(item.Tipo.Id);
                        nota.Contenido = item.Contenido;
                        ret.Notas.Add(nota);
                    }
                }
            }

            ret.Representante1 = toClone.Representante1 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante1.Id);
            ret.Representante2 = toClone.Representante2 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante2.Id);
            ret.Representante3 = toClone.Representante3 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante3.Id);
            ret.IVA = toClone.IVA == null ? null : this.RepositoryFactory.GetById<IVA>(toClone.IVA.Id);
            ret.IGIC = toClone.IGIC == null ? null : this.RepositoryFactory.GetById<IGIC>(toClone.IGIC.Id);
            return ret;
        }

        #endregion

        #endregion
    }
}
