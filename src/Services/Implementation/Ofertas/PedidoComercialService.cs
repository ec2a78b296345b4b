using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Services.Implementation.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Domain.Factories.Maestros;
using Ralrolio.Evolution.Domain.Validation.Facturacion.Ventas;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Ofertas;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas
{
    /// <summary>
    /// Servicios de acceso a datos de la entidad Pedido Comercial
    /// </summary>
    public class PedidoComercialService : CicloOPFService<
        PedidoComercial,
        PedidoComercialDto,
        PedidoComercialListDto>,
        IPedidoComercialService
    {
        /// <summary>
        /// Servicios de acceso a datos de la entidad Albaran Comercial
        /// </summary>
        private IAlbaranComercialService albaranComercialService;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="PedidoComercialService"/>.
        /// </summary>
        /// <param name="repositoryFactory">Inyección del repositorio factory.</param>
        /// <param name="typeAdapter">Inyección del type adapter.</param>
        /// <param name="authorizationManager">Authorization manager.</param>
        /// <param name="duplicateChecker">Duplicate checker.</param>
        /// <param name="calculoStockService">Calculo stock service.</param>
        /// <param name="albaranComercialService">The albaran comercial service.</param>
        public PedidoComercialService(
            IRepositoryFactory repositoryFactory,
            ITypeAdapter typeAdapter,
            IAuthorizationManager authorizationManager,
            IEntityDuplicateChecker duplicateChecker,
            ICalculoStockService calculoStockService,
            IAlbaranComercialService albaranComercialService)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker, calculoStockService)
        {
            this.AlbaranComercialService = albaranComercialService;
        }

        /// <summary>
        /// Gets the albaran comercial service.
        /// </summary>
        /// <value>The albaran comercial service.</value>
        public IAlbaranComercialService AlbaranComercialService
        {
            get { return this.albaranComercialService; }
            set { this.albaranComercialService = value; }
        }

        /// <summary>
        /// Gets the crud permission.
        /// </summary>
        /// <value>The crud permission.</value>
        protected override string CrudPermission
        {
            get
            {
                return "CrudPedidoComercial";
            }
        }

        /// <summary>
        /// Gets the read permission.
        /// </summary>
        /// <value>The read permission.</value>
        protected override string ReadPermission
        {
            get
            {
                return "AccesoPedidoComercial";
            }
        }

        #region Novedades
        /// <summary>
        /// Método para crear los nuevos objetos Pedido Comercial.
        /// </summary>
        /// <returns>Dto del tipo PedidoComercial</returns>
        public override PedidoComercialDto NewDto()
        {
            // A new order starts in the state stored with Id 1, with FechaOferta set to the
            // current local time.
            PedidoComercialDto pedidoComercial = PedidoComercialFactory.CreatePedidoComercial().ProjectedAs<PedidoComercialDto>(this.TypeAdapter);
            pedidoComercial.Estado = this.RepositoryFactory.GetById<EstadoPedido>(1).ProjectedAs<EstadoPedidoDto>(this.TypeAdapter);
            pedidoComercial.FechaOferta = DateTime.Now;
            return pedidoComercial;
        }
        #endregion

        #region Metodos DTO convert
        /// <summary>
        /// Metodo para obtener la entidad de Pedido Comercial a partir de su Dto
        /// </summary>
        /// <param name="dto">El Dto del tipo Pedido Comercial</param>
        /// <returns>Devuelve la entidad obtenida a partir del dto.</returns>
        public override PedidoComercial EntityFromDto(PedidoComercialDto dto)
        {
            // New dtos start from a fresh factory entity. Existing ones reload the persisted
            // entity by Id, so the changes below apply to the tracked instance.
            PedidoComercial pedidoEntity = dto.IsNew ? PedidoComercialFactory.CreatePedidoComercial() : this.RepositoryFactory.GetById<PedidoComercial>(dto.Id);

            // The cycle-level fields are mapped first. The generic replicator then copies the
            // simple properties over the result.
            pedidoEntity = this.EntityCicloOPFFromDto(pedidoEntity, dto);

            pedidoEntity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(pedidoEntity, dto);           

            //12/08/2013 Se deben de crear un nuevo objeto para el estado de la oferta. Anteriormente no se creaba y daba error.
            pedidoEntity.Estado = dto.Estado != null ? this.RepositoryFactory.GetById<EstadoPedido>(dto.Estado.Id) : null;

            // Existing notes are discarded and rebuilt from the dto. A note removed on the client
            // therefore disappears, and edited ones are reloaded by Id and overwritten.
            if (pedidoEntity.Notas != null)
            {
                pedidoEntity.Notas.Clear();
            }

            Nota nota;

            foreach (var notaDto in dto.Notas)
            {
                nota = notaDto.IsNew ? NotaFactory.CreateNota() : this.RepositoryFactory.GetById<Nota>(notaDto.Id);

                nota.Tipo = notaDto.Tipo != null ? this.RepositoryFactory.GetById<TipoNota>(notaDto.Tipo.Id) : null;
                nota.Contenido = notaDto.Contenido;

                pedidoEntity.Notas.Add(nota);
            }

            // Lines follow the same rule as notes: clear, then rebuild from the dto. The entity's
            // line collection ends up matching the dto list exactly, in the dto's order.
            if (pedidoEntity.Lineas != null)
            {
                pedidoEntity.Lineas.Clear();
            }

            LineaPedido lineaPedido;
            foreach (var lineaDto in dto.Lineas)
            {
                lineaPedido = LineaPedidoEntityFromDto(lineaDto);
                
                pedidoEntity.Lineas.Add(lineaPedido);
            }

            // The delivery note is built last because it reads the lines rebuilt above. It is
            // generated only when the dto asks for it.
            if (dto.CrearAlbaran)
            {
                pedidoEntity.Albaran = CreateAlbaran(dto, pedidoEntity);
            }

            return pedidoEntity;
        }
        #endregion

        #region Metodos generales
        /// <summary>
        /// Metodo para clonar un objeto Dto de Pedido Comercial
        /// </summary>
        /// <param name="entityId">Identificador del objeto Dto a clonar</param>
        /// <returns>Devuelve el objeto clonado</returns>
        public override PedidoComercialDto Clone(int entityId)
        {
            // The clone is built from the persisted order, not from any unsaved dto state.
            PedidoComercial toClone = this.RepositoryFactory.GetById<PedidoComercial>(entityId);

            PedidoComercial toReturn = this.CopiarPedidoComercial(toClone);

            // The company is assigned after the copy so the clone always belongs to the source
            // order's company.
            toReturn.Empresa = toClone.Empresa;            

            return toReturn.ProjectedAs<PedidoComercialDto>(this.TypeAdapter);
        }

        /// <summary>
        /// Método de eliminar el objeto de la base de datos a partir del identificador pasado
        /// </summary>
        /// <param name="entityId">Identificador de la entiedad a borrar</param>
        public override void Delete(int entityId)
        {
            // Before the order is deleted, every offer that points to it is detached and saved.
            // Afterwards no offer references a removed order.
            var specification = new DirectSpecification<OfertaComercial>(x => x.Pedido.Id == entityId);

            IList<OfertaComercial> toDelete = this.RepositoryFactory.GetAllMatching(specification).ToList();

            foreach (var oferta in toDelete)
            {
                oferta.Pedido = null;

                this.RepositoryFactory.SaveOrUpdate(oferta);
            }

            // The base delete runs only after all referencing offers have been updated.
            base.Delete(entityId);
        }
        #endregion

        #region Metodos privados
        /// <summary>
        /// Metodo para validar el objeto de dominio del tipo Pedido Comercial
        /// </summary>
        /// <param name="entity">El objeto de dominio del tipo Pedido Comercial</param>
        /// <returns>True si el objeto es válido y False si no lo es.</returns>
        protected override bool Validate(PedidoComercial entity)
        {
            var validator = new PedidoComercialValidator();
            var results = validator.Validate(entity);
            // A null validation result is treated as invalid, the same as a failed one.
            bool isValid = (results != null && results.IsValid);

            return isValid;
        }

        /// <summary>
        /// Metodo para convetir un objeto "DTO" de linea pedido a un "Entity" de linea pedido.
        /// </summary>
        /// <param name="lineaPedido">Objeto DTO del tipo Linea pedido</param>
        /// <returns>Devuelve el objeto en formato entity</returns>
        private LineaPedido LineaPedidoEntityFromDto(LineaPedidoDto lineaPedido)
        {
            var lineaPedidoEntity = lineaPedido.IsNew ? LineaPedidoFactory.CreateLineaPedido() : this.RepositoryFactory.GetById<LineaPedido>(lineaPedido.Id);

            lineaPedidoEntity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(lineaPedidoEntity, lineaPedido);

            // Each reference is reloaded by Id from the repository, and a null reference on the
            // dto clears the entity's value.
            lineaPedidoEntity.AlmacenSalida = lineaPedido.AlmacenSalida != null ? RepositoryFactory.GetById<Almacen>(lineaPedido.AlmacenSalida.Id) : null;
            lineaPedidoEntity.Articulo = lineaPedido.Articulo != null ? RepositoryFactory.GetById<Articulo>(lineaPedido.Articulo.Id) : null;
            lineaPedidoEntity.Representante1 = lineaPedido.Representante1 != null ? RepositoryFactory.GetById<RepresentanteComercial>(lineaPedido.Representante1.Id) : null;
            lineaPedidoEntity.Representante2 = lineaPedido.Representante2 != null ? RepositoryFactory.GetById<RepresentanteComercial>(lineaPedido.Representante2.Id) : null;
            lineaPedidoEntity.Representante3 = lineaPedido.Representante3 != null ? RepositoryFactory.GetById<RepresentanteComercial>(lineaPedido.Representante3.Id) : null;
            lineaPedidoEntity.IVA = lineaPedido.IVA != null ? RepositoryFactory.GetById<IVA>(lineaPedido.IVA.Id) : null;
            lineaPedidoEntity.IGIC = lineaPedido.IGIC != null ? RepositoryFactory.GetById<IGIC>(lineaPedido.IGIC.Id) : null;
            
            // Line notes are rebuilt from the dto in the same clear-then-add way as the order
            // notes.
            if (lineaPedidoEntity.Notas != null)
            {
                lineaPedidoEntity.Notas.Clear();
            }

            Nota nota;

            foreach (var notaDto in lineaPedido.Notas)
            {
                nota = NotaEntityFromDto(notaDto);

                lineaPedidoEntity.Notas.Add(nota);
            }

            return lineaPedidoEntity;
        }

        /// <summary>
        /// Convierte una linea de pedido de tipo "Dto" en una linea de albarán de tipo "Dto".
        /// </summary>
        /// <param name="lineaPedido">Objeto DTO del tipo Linea de pedido</param>
        /// <returns>Devuelve un objeto del tipo <see cref="LineaAlbaranDto">LineaAlbaranDto</see> creado a partir de una <see cref="LineaPedidoDto">LineaPedidoDto</see></returns>
        public LineaAlbaranDto CopyLineaPedidoToAlbaran(LineaPedidoDto lineaPedido)
        {
            LineaAlbaranDto lineaClone = LineaAlbaranFactory.CreateLineaAlbaran().ProjectedAs<LineaAlbaranDto>(this.TypeAdapter);

            lineaClone.LineaPedidoAsociada = lineaPedido;

            // The replicator call passes true as its third argument. The article, warehouse, notes,
            // representatives and taxes are then assigned explicitly. The notes follow the same
            // AplicarEnAlbaran rule as the entity overload.
            lineaClone = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(lineaClone, lineaPedido ,true);            

            lineaClone.Articulo = lineaPedido.Articulo;
            lineaClone.AlmacenSalida = lineaPedido.AlmacenSalida;
            foreach (var nota in lineaPedido.Notas)
            {
                if (nota.Tipo != null && nota.Tipo.AplicarEnAlbaran)
                {
                    var newNota = NotaFactory.CreateNota().ProjectedAs<NotaDto>(this.TypeAdapter);
                    newNota.Tipo = nota.Tipo;
                    newNota.Contenido = nota.Contenido;

                    lineaClone.Notas.Add(newNota);
                }
            }

            lineaClone.Representante1 = lineaPedido.Representante1;
            lineaClone.Representante2 = lineaPedido.Representante2;
            lineaClone.Representante3 = lineaPedido.Representante3;

            lineaClone.IVA = lineaPedido.IVA;
            lineaClone.IGIC = lineaPedido.IGIC;

            // The link to the order line is set again at the end so the copy above cannot leave it
            // pointing elsewhere.
            lineaClone.LineaPedidoAsociada = lineaPedido;

            return lineaClone;
        }

        /// <summary>
        /// Convierte una linea de pedido de tipo "Bussiness Entity" en una linea de albarán.
        /// </summary>
        /// <param name="toClone">Objeto bussiness del tipo <see cref="LineaPedido">LineaPedido</see> a clonar</param>
        /// <returns>Devuelve un objeto del tipo <see cref="LineaAlbaran">LineaAlbaran</see> creado a partir de una <see cref="LineaPedido">LineaPedido</see></returns>
        private LineaAlbaran CopyLineaPedidoToAlbaran(LineaPedido toClone)
        {
            LineaAlbaran lineaClone = LineaAlbaranFactory.CreateLineaAlbaran();

            lineaClone.LineaPedidoAsociada = toClone;

            lineaClone = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(lineaClone, toClone, true);

            lineaClone.Articulo = toClone.Articulo;
            lineaClone.AlmacenSalida = toClone.AlmacenSalida;
            foreach (var nota in toClone.Notas)
            {
                if (nota.Tipo != null && nota.Tipo.AplicarEnAlbaran)
                {
                    Nota newNota = NotaFactory.CreateNota();
                    newNota.Tipo = nota.Tipo;
                    newNota.Contenido = nota.Contenido;

                    lineaClone.Notas.Add(newNota);
                }
            }

            lineaClone.Representante1 = toClone.Representante1;
            lineaClone.Representante2 = toClone.Representante2;
            lineaClone.Representante3 = toClone.Representante3;

            lineaClone.IVA = toClone.IVA;
            lineaClone.IGIC = toClone.IGIC;

            // Converting a line has a side effect on the order. The source order line is marked as
            // fully served (CantidadServida = Cantidad). The delivery line is given the whole
            // ordered quantity as delivered. For example, an order line of 5 units becomes a
            // delivery line with CantidadEntregada 5, and the order line gets CantidadServida 5.
            lineaClone.CantidadEntregada = toClone.Cantidad;
            toClone.CantidadServida = toClone.Cantidad;
            // The link back to the order line is set again after the property copy, so it still
            // points at this order line whatever the replicator copied.
            lineaClone.LineaPedidoAsociada = toClone;

            return lineaClone;
        }

        /// <summary>
        /// Método para transfomar una entidad del dominio Dto del pie del pedido comercial a una entidad del dominio normal de venta.
        /// </summary>
        /// <param name="pieDto">Dto con la información del pie del pedido.</param>
        /// <returns>Entidad del dominio Pie Pedido Comercial</returns>
        private PieCicloOPF PieEntityFromDto(PieCicloOPFDto pieDto)
        {
            var pieCicloOPF = pieDto.IsNew ? PieCicloOPFFactory.CreatePieCicloOPF() : this.RepositoryFactory.GetById<PieCicloOPF>(pieDto.Id);

            pieCicloOPF = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(pieCicloOPF, pieDto);
            
            // The footer's amount and withholding lines are cleared and rebuilt from the dto.
            // Existing lines are reloaded by Id, and new ones come from the factory.
            pieCicloOPF.PieImporte.Clear();
            PieLineaImporte lineaImporte;
            foreach (var lineaDto in pieDto.PieImporte)
            {
                lineaImporte = lineaDto.IsNew ? PieLineaImporteFactory.CreatePieLineaImporte() : RepositoryFactory.GetById<PieLineaImporte>(lineaDto.Id);

                lineaImporte = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(lineaImporte, lineaDto);

                pieCicloOPF.PieImporte.Add(lineaImporte);
            }

            pieCicloOPF.PieRetencion.Clear();
            PieLineaRetencion lineaRetencion;
            foreach (var lineaDto in pieDto.PieRetencion)
            {
                lineaRetencion = lineaDto.IsNew ? PieLineaRetencionFactory.CreatePieLineaRetencion() : RepositoryFactory.GetById<PieLineaRetencion>(lineaDto.Id);

                lineaRetencion = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(lineaRetencion, lineaDto);

                pieCicloOPF.PieRetencion.Add(lineaRetencion);
            }

            return pieCicloOPF;
        }

        /// <summary>
        /// Convierte un objeto del tipo <see cref="NotaDto">NotaDto</see> en una entidad del tipo <see cref="Nota">Nota</see>
        /// </summary>
        /// <param name="nota">DTO del tipo nota</param>
        /// <returns>Devuelve un objeto del tipo Nota</returns>
        private Nota NotaEntityFromDto(NotaDto nota)
        {
            // Existing notes are reloaded by Id and only Contenido and Tipo are overwritten.
            Nota notaEntity = nota.IsNew ? NotaFactory.CreateNota() : this.RepositoryFactory.GetById<Nota>(nota.Id);

            notaEntity.Contenido = nota.Contenido;
            notaEntity.Tipo = nota.Tipo != null ? this.RepositoryFactory.GetById<TipoNota>(nota.Tipo.Id) : null;

            return notaEntity;
        }

        /// <summary>
        /// Método auxiliar para crear un albarán a partir de la información de un pedido.
        /// </summary>
        /// <param name="pedido">Información sobre el pedido.</param>
        /// <param name="pedidoEntity">Información del dominio sobre el pedido.</param>
        /// <returns>Nuevo albarán con la información recogida del pedido.</returns>
        private AlbaranComercial CreateAlbaran(PedidoComercialDto pedido, PedidoComercial pedidoEntity)
        {
            AlbaranComercial nuevoAlbaran = AlbaranComercialFactory.CreateAlbaranComercial();

            // The delivery note number comes from the delivery-note service for the order's
            // company and series. It is independent of the order's own Codigo.
            nuevoAlbaran.Codigo = this.AlbaranComercialService.GetNextCodigo(pedido.Empresa, pedido.SerieComercial).ToString();
            nuevoAlbaran.Descripcion = pedido.Descripcion;
            nuevoAlbaran.Empresa = pedido.Empresa != null ? this.RepositoryFactory.GetById<Empresa>(pedido.Empresa.Id) : null;
            nuevoAlbaran.DtoAdicional1 = pedido.DtoAdicional1;
            nuevoAlbaran.DtoAdicional2 = pedido.DtoAdicional2;
            nuevoAlbaran.DtoArticulo = pedido.DtoArticulo;
            nuevoAlbaran.DtoComercial1 = pedido.DtoComercial1;
            nuevoAlbaran.DtoComercial2 = pedido.DtoComercial2;
            nuevoAlbaran.DtoImporteAbono = pedido.DtoImporteAbono;
            nuevoAlbaran.DtoImporteAnticipo = pedido.DtoImporteAnticipo;
            nuevoAlbaran.DtoProntoPago = pedido.DtoProntoPago;
            nuevoAlbaran.Rappel = pedido.Rappel;
            nuevoAlbaran.RappelAdicional = pedido.RappelAdicional;
            nuevoAlbaran.RecFinanciacion = pedido.RecFinanciacion;
            nuevoAlbaran.RecIVA = pedido.RecIVA;
            nuevoAlbaran.RecPortes = pedido.RecPortes;
            nuevoAlbaran.RecRecargoEquivalencia = pedido.RecRecargoEquivalencia;
            nuevoAlbaran.FechaEntrega = pedido.FechaEntrega;
            nuevoAlbaran.FechaGrabado = pedido.FechaGrabado;
            nuevoAlbaran.FechaOferta = pedido.FechaOferta;
            nuevoAlbaran.Observaciones = pedido.Observaciones;
            nuevoAlbaran.Referencia = pedido.Referencia;
            nuevoAlbaran.UsuarioGrabado = pedido.UsuarioGrabado;
            nuevoAlbaran.FechaUltimaModificacion = System.DateTime.Now;
            // A new delivery note always starts in the EstadoAlbaran with id 1.
            nuevoAlbaran.Estado = this.RepositoryFactory.GetById<EstadoAlbaran>(1);
            nuevoAlbaran.SerieComercial = pedido.SerieComercial != null ? this.RepositoryFactory.GetById<SerieComercial>(pedido.SerieComercial.Id) : null;
            nuevoAlbaran.Cliente = pedido.Cliente != null ? this.RepositoryFactory.GetById<Cliente>(pedido.Cliente.Id) : null;
            nuevoAlbaran.Moneda = pedido.Moneda != null ? this.RepositoryFactory.GetById<Moneda>(pedido.Moneda.Id) : null;
            nuevoAlbaran.FormaPago = pedido.FormaPago != null ? this.RepositoryFactory.GetById<FormaPagoTercero>(pedido.FormaPago.Id) : null;
            nuevoAlbaran.TarifaDescuentos = pedido.TarifaDescuentos != null ? this.RepositoryFactory.GetById<Tarifa>(pedido.TarifaDescuentos.Id) : null;
            nuevoAlbaran.TarifaPrecios = pedido.TarifaPrecios != null ? this.RepositoryFactory.GetById<Tarifa>(pedido.TarifaPrecios.Id) : null;
            nuevoAlbaran.Idioma = pedido.Idioma != null ? this.RepositoryFactory.GetById<Idioma>(pedido.Idioma.Id) : null;
            nuevoAlbaran.TipoEfecto = pedido.TipoEfecto != null ? this.RepositoryFactory.GetById<TipoDocumento>(pedido.TipoEfecto.Id) : null;
            nuevoAlbaran.Representante1 = pedido.Representante1 != null ? this.RepositoryFactory.GetById<RepresentanteComercial>(pedido.Representante1.Id) : null;
            nuevoAlbaran.Representante2 = pedido.Representante2 != null ? this.RepositoryFactory.GetById<RepresentanteComercial>(pedido.Representante2.Id) : null;
            nuevoAlbaran.Representante3 = pedido.Representante3 != null ? this.RepositoryFactory.GetById<RepresentanteComercial>(pedido.Representante3.Id) : null;
            nuevoAlbaran.ViaEnvio = pedido.ViaEnvio != null ? this.RepositoryFactory.GetById<ViaEnvio>(pedido.ViaEnvio.Id) : null;
            nuevoAlbaran.AlmacenOrigen = pedido.AlmacenOrigen != null ? this.RepositoryFactory.GetById<Almacen>(pedido.AlmacenOrigen.Id) : null;
            nuevoAlbaran.DomicilioDestino = pedido.DomicilioDestino != null ? this.RepositoryFactory.GetById<DomicilioTercero>(pedido.DomicilioDestino.Id) : null;
            // Only notes whose type is flagged AplicarEnAlbaran move to the delivery note. Notes
            // without a type are dropped. New note entities are created, so the order keeps its
            // own notes.
            foreach (var nota in pedido.Notas)
            {
                if (nota.Tipo != null && nota.Tipo.AplicarEnAlbaran)
                {
                    Nota newNota = NotaFactory.CreateNota();
                    newNota.Tipo = nota.Tipo != null ? this.RepositoryFactory.GetById<TipoNota>(nota.Tipo.Id) : null;
                    newNota.Contenido = nota.Contenido;

                    nuevoAlbaran.Notas.Add(newNota);
                }
            }

            LineaAlbaran linea;

            // This iterates the entity's lines, not the dto's. EntityFromDto rebuilds
            // pedidoEntity.Lineas before it calls this method, so the delivery note mirrors the
            // lines that were just mapped. Reordering those steps would copy stale or empty lines.
            // Each line is taken out of stock, as a delivery note saved on its own is.
            foreach (var lineaPedido in pedidoEntity.Lineas)
            {
                linea = this.CopyLineaPedidoToAlbaran(lineaPedido);

                nuevoAlbaran.Lineas.Add(linea);
                this.CalculoStockService.SalidaDeStock(linea.Articulo, linea.AlmacenSalida, linea.Cantidad, linea.Precio);
            }

            // The footer is computed only after every line and note has been added. The note is
            // projected to a dto for the calculation and the result is mapped back into entities,
            // so the calculation must stay after the loops.
            nuevoAlbaran.Pie = this.PieEntityFromDto(this.AlbaranComercialService.CalculatePie(nuevoAlbaran.ProjectedAs<AlbaranComercialDto>(this.TypeAdapter)));
            
            return nuevoAlbaran;
        }
        #endregion

        #region Otros metodos
        /// <summary>
        /// Método que retorna una nueva linea de un pedido
        /// </summary> 
        /// <returns>Nueva linea de pedido</returns>
        public LineaPedidoDto NewLineaPedido()
        {
            return LineaPedidoFactory.CreateLineaPedido().ProjectedAs<LineaPedidoDto>(TypeAdapter);
        }

        /// <summary>
        /// Método que retorna un nuevo albarán
        /// </summary> 
        /// <returns>Nuevo albarán</returns>
        public AlbaranComercialDto NewAlbaran()
        {
            return AlbaranComercialFactory.CreateAlbaranComercial().ProjectedAs<AlbaranComercialDto>(TypeAdapter);
        }

        /// <summary>
        /// Metodo que retorna la moneda por defecto de la empresa que se pasa como parametro.
        /// </summary>
        /// <param name="empresa">Empresa de la que queremos obtener la moneda por defecto</param>
        /// <returns>Devuelve la Moneda por defecto de la empresa.</returns>
        public override MonedaDto GetMonedaPorDefecto(EmpresaDto empresa)
        {
            var spec = new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);

            Moneda moneda = this.RepositoryFactory.GetAllMatching<EmpresaFacturacion>(spec).Select(c => c.Moneda).FirstOrDefault();

            // When the company has no billing configuration or no currency there, the currency
            // stored with Id 1 is returned instead. The result is never null unless that record is
            // missing.
            return moneda != null ? moneda.ProjectedAs<MonedaDto>(this.TypeAdapter) : this.RepositoryFactory.GetById<Moneda>(1).ProjectedAs<MonedaDto>(this.TypeAdapter);
        }

        /// <summary>
        /// Obtiene la serie comercial por defecto.
        /// </summary>
        /// <param name="cliente">Cliente con el que se realizarán las operaciones.</param>
        /// <param name="empresa">Empresa con la que se realizarán las operaciones.</param>
        /// <returns>Primera serie comercial predeterminada que se encuentra el sistema</returns>
        public override SerieComercialDto GetSerieComercialByDefault(ClienteDto cliente, EmpresaDto empresa)
        {
            // The series is resolved in priority order. First comes the series of the client's
            // most recent offer, by highest Id. Next is the company's series flagged
            // Predeterminada. Last is the series of the company's most recent offer. The method
            // returns null when none apply, and also when both cliente and empresa are null.
            SerieComercial serieComercial = null;
            IList<SerieComercial> series;

            if (cliente != null)
            {
                DirectSpecification<OfertaComercial> specification = new DirectSpecification<OfertaComercial>(x => x.Cliente.Id == cliente.Id && x.SerieComercial != null);

                IQueryable<OfertaComercial> ofertas = RepositoryFactory.GetAllMatching(specification);

                if (ofertas.OrderByDescending(c => c.Id).Count() != 0)
                {
                    serieComercial = ofertas.OrderByDescending(c => c.Id).Select(c => c.SerieComercial).FirstOrDefault();
                }
                else
                {
                    serieComercial = null;
                }
            }

            if (serieComercial == null && empresa != null)
            {
                DirectSpecification<EmpresaFacturacion> defaultSpecification = new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);

                series = RepositoryFactory.GetAllMatching(defaultSpecification).Select(c => c.SeriesComerciales).FirstOrDefault();
                // A company with no series, or with none flagged Predeterminada, falls through to
                // the third lookup.
                if (series != null && series.Count > 0)
                    serieComercial = series.Where(x => x.Predeterminada).FirstOrDefault();
            }

            if (serieComercial == null && empresa != null)
            {                                
                DirectSpecification<OfertaComercial> specification = new DirectSpecification<OfertaComercial>(x => x.Empresa.Id == empresa.Id && x.SerieComercial != null);

                IQueryable<OfertaComercial> ofertas = RepositoryFactory.GetAllMatching(specification);

                if (ofertas.OrderByDescending(c => c.Id).Count() != 0)
                {
                    serieComercial = ofertas.OrderByDescending(c => c.Id).Select(c => c.SerieComercial).FirstOrDefault();
                }
                else
                {
                    serieComercial = null;
                }
            }

            return serieComercial != null ? serieComercial.ProjectedAs<SerieComercialDto>(TypeAdapter) : null;
        }
        
        /// <summary>
        /// Sobreescrito del metodo de obtener el siguiente codigo para el pedido
        /// </summary>
        /// <param name="empresa">Empresa para la que queremos obtener el siguiente codigo para el pedido</param>
        /// <param name="serie">Serie comercial con la que queremos obtener el siguiente codigo</param>
        /// <returns>El código sugerido</returns>
        public override int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie)
        {
            // The next code is one more than the largest numeric code already used for this
            // company and series. Codes that do not parse as integers are ignored. For example,
            // codes "7", "12" and "A3" give 13, and no codes at all give 1.
            DirectSpecification<PedidoComercial> specification = new DirectSpecification<PedidoComercial>(x => x.Empresa.Id == empresa.Id && x.SerieComercial.Id == serie.Id);

            IList<string> codigos = this.RepositoryFactory.GetAllMatching(specification).Select(x => x.Codigo).ToList();

            int toReturn = 0;
            int result;

            if (codigos != null && codigos.Count >= 0)
            {
                foreach (var codigo in codigos)
                    if (int.TryParse(codigo, out result))
                        toReturn = toReturn > result ? toReturn : result;
            }

            // Gaps are not reused. If codes 1 and 5 exist, the suggestion is 6.
            return toReturn + 1;
        }

        /// <summary>
        /// Metodo que retorna todos los pedidos comerciales de una empresa
        /// </summary>
        /// <param name="Empresa">Empresa de la que queremos obtener los pedidos comerciales.</param>
        /// <returns>Listado de pedidos comerciales con toda la informacion relacionada con uno mismo</returns>
        public IList<PedidoComercialListDto> GetAllPedidosComercialesByEmpresa(EmpresaDto Empresa)
        {
            var specification = new DirectSpecification<PedidoComercial>(x => x.Empresa.Id == Empresa.Id);

            IList<PedidoComercial> pedidos = this.RepositoryFactory.GetAllMatching(specification).ToList();

            var listDtos = new List<PedidoComercialListDto>();

            PedidoComercialListDto listDto;

            foreach (PedidoComercial pedido in pedidos)
            {
                listDto = EntityToList(pedido);
                listDtos.Add(listDto);
            }

            return listDtos;
        }

        /// <summary>
        /// Método para convertir entity del dominio a un Dto para el formato Pedido Comercial.
        /// </summary>
        /// <param name="pedido">Pedido del que queremos obtener la información en DTO</param>
        /// <returns>Objeto Dto del tipo <see cref="PedidoComercialListDto">PedidoComercialListDto</see></returns>
        private PedidoComercialListDto EntityToList(PedidoComercial pedido)
        {
            // A null order maps to a null list entry rather than an empty dto.
            if (pedido == null)
                return null;

            return new PedidoComercialListDto()
            {
                Id = pedido.Id,
                Cliente = pedido.Cliente == null ? string.Empty : string.Format(CultureInfo.CurrentCulture, "{0} - {1}", pedido.Cliente.Codigo, pedido.Cliente.Nombre),
                Codigo = pedido.Codigo,
                Descripcion = pedido.Descripcion,
                FechaPedido = pedido.FechaPedido,
                SerieComercial = pedido.SerieComercial == null ? string.Empty : pedido.SerieComercial.ToString()                
            };
        }

        /// <summary>
        /// Metodo que retorna la listas series comercial fílitradas por tipo para ofertas/pedidos de una empresa
        /// </summary>
        /// <param name="empresa">Empresa de la que queremos obtener la serie comercial.</param>
        /// <returns>Devuelve la series comercial de una empresa. Lista vacía si no hay resultados</returns>
        public override IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa)
        {
            var spec = new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);

            IList<SerieComercial> entities = this.RepositoryFactory.GetAllMatching(spec).Select(c => c.SeriesComerciales).FirstOrDefault();

            // Only series flagged Ventas are returned. A company without billing configuration
            // yields an empty list, not null.
            return entities == null ? new List<SerieComercialDto>() : entities.Where(c => c.Ventas).ProjectedAsCollection<SerieComercial, SerieComercialDto>();
        }

        /// <summary>
        /// Metodo que retorna todos los estados del Pedido Comercial
        /// </summary>
        /// <returns>Listado de los estados del Pedido Comercial</returns>
        public IList<EstadoPedidoDto> GetEstados()
        {
            return this.RepositoryFactory.GetAll<EstadoPedido>().ProjectedAsCollection<EstadoPedido, EstadoPedidoDto>();
        }
        #endregion

        /// <summary>
        /// Método que retorna todos los Tipo pnota posibles
        /// </summary>
        /// <returns>Coleccion de tipo TipoNota</returns>
        public override IList<TipoNotaDto> GetTiposNota()
        {
            // Only note types flagged AplicarEnPedido are offered for orders.
            var specification = new DirectSpecification<TipoNota>(x => x.AplicarEnPedido);

            return this.RepositoryFactory.GetAllMatching(specification).ProjectedAsCollection<TipoNota, TipoNotaDto>();
        }

        /// <summary>
        /// Método para calcular el pie de imputación a partir de un dto cualquiera.
        /// </summary>
        /// <param name="dto">Dto con la información para calcular el pie de imputación.</param>
        /// <returns>Pie con los datos de imputación calculados.</returns>
        public override PieCicloOPFDto CalculatePie(CicloOPFDto dto)
        {
            // The dto must be a PedidoComercialDto, otherwise the cast throws. Its lines are the
            // input for the footer calculation.
            var pedido = (PedidoComercialDto)dto;
            return base.CalculatePie(dto, pedido.Lineas);
        }

        /// <summary>
        /// Metodo para listar El detalle de un pedido comercial.
        /// </summary>
        /// <param name="empresa">Identificador de la empresa</param>
        /// <param name="cliente">Identificador del cliente</param>
        /// <param name="serieComercial">Identificador de la serie comercial</param>
        /// <param name="estadoPedido">Identificador del estado de los pedidos.</param>
        /// <param name="numeroPedido">Número del pedido.</param>
        /// <param name="articulo">Identificador del artículo.</param>
        /// <param name="fechaExpedicionDesde">Fecha inicio de expedición.</param>
        /// <param name="fechaExpedicionHasta">Fecha fin de expedición.</param>
        /// <param name="familia">Identificador de la familia.</param>
        /// <param name="representanteComercial">Identificador del representante comercial.</param>
        /// <param name="fechaPedidoDesde">Fecha inicio de pedido.</param>
        /// <param name="fechaPedidoHasta">Fecha fin de pedido.</param>
        /// <returns>Listado con los pedidos comerciales.</returns>
        public IList<PedidoComercialListadoDto> GetListadoPedidosComerciales(EmpresaDto empresa, ClienteDto cliente, SerieComercialDto serieComercial, EstadoPedidoDto estadoPedido, string numeroPedido, ArticuloDto articulo, DateTime fechaExpedicionDesde, DateTime fechaExpedicionHasta, FamiliaDto familia, RepresentanteComercialDto representanteComercial, DateTime fechaPedidoDesde, DateTime fechaPedidoHasta)
        {
            IList<PedidoComercialListadoDto> toReturn = new List<PedidoComercialListadoDto>();

            // The company is the only required filter. An empty numeroPedido disables the number
            // filter, and otherwise the code must match exactly. Orders with no FechaExpedicion or
            // no FechaOferta pass their date ranges unconditionally. The ranges are inclusive on
            // both ends.
            DirectSpecification<PedidoComercial> spec = new DirectSpecification<PedidoComercial>(item =>
                                                                        item.Empresa.Id == empresa.Id &&
                                                                        (string.IsNullOrEmpty(numeroPedido) || item.Codigo.CompareTo(numeroPedido) == 0) &&
                                                                        (!item.FechaExpedicion.HasValue || item.FechaExpedicion.Value >= fechaExpedicionDesde) &&
                                                                        (!item.FechaExpedicion.HasValue || item.FechaExpedicion.Value <= fechaExpedicionHasta) &&
                                                                        (!item.FechaOferta.HasValue || item.FechaOferta.Value >= fechaPedidoDesde) &&
                                                                        (!item.FechaOferta.HasValue || item.FechaOferta.Value <= fechaPedidoHasta));


            // The optional filters are chained onto the query before it is materialised, so they
            // run in the store. A null argument means no filter on that field.
            IQueryable<PedidoComercial> listado = RepositoryFactory.GetAllMatching(spec);

            if (cliente != null)
                listado = listado.Where(item => item.Cliente.Id == cliente.Id);

            if (serieComercial != null)
                listado = listado.Where(item => item.SerieComercial.Id == serieComercial.Id);

            // An order matches the representative filter if the representative appears in any of
            // its three slots.
            if (representanteComercial != null)
                listado = listado.Where(item => item.Representante1.Id == representanteComercial.Id || item.Representante2.Id == representanteComercial.Id || item.Representante3.Id == representanteComercial.Id);

            if (estadoPedido != null)
                listado = listado.Where(item => item.Estado.Id == estadoPedido.Id);

            // Ejecutamos la consulta.
            var consulta = listado.ToList();

            // The article and family filters run in memory over each loaded order. An order is
            // kept when at least one of its lines matches, and all of its lines are then listed,
            // not only the matching ones.
            foreach (PedidoComercial pedido in consulta)
            {
                // Información del artículo.
                bool tieneArticulo = true;

                if (articulo != null)
                {
                    var filtrado = pedido.Lineas.Where(item => item.Articulo != null && item.Articulo.Id == articulo.Id);
                    tieneArticulo = filtrado.Count() > 0;
                }

                // Información sobre la famila.
                bool tieneFamilia = true;

                if (familia != null)
                {
                    // Lines with no article, or whose article has no family, never match the family filter.
                    var filtrado = pedido.Lineas.Where(item => item.Articulo != null && item.Articulo.Familia != null && item.Articulo.Familia.Id == familia.Id);
                    tieneFamilia = filtrado.Count() > 0;
                }

                if (tieneArticulo && tieneFamilia)
                {
                    // The client is shown as "Codigo - Nombre", for example "C01 - Acme".
                    var printLinea = new PedidoComercialListadoDto()
                    {
                        Codigo = pedido.Codigo,
                        Cliente = $"{pedido.Cliente.Codigo} - {pedido.Cliente.Nombre}",
                        SerieComercial = pedido.SerieComercial.Serie,
                        FechaPedido = pedido.FechaPedido,
                        TotalPie = pedido.Pie.TotalPie,
                        Lineas = new List<LineaPedidoComercialListadoDto>()
                    };

                    foreach (LineaPedido pedidoLinea in pedido.Lineas)
                    {
                        printLinea.Lineas.Add(new LineaPedidoComercialListadoDto()
                        {
                            Articulo = pedidoLinea.Articulo == null ? string.Empty : $"{pedidoLinea.Articulo.Id} - {pedidoLinea.DescripcionArticulo}",
                            Cantidad = pedidoLinea.Cantidad,
                            Almacen = pedidoLinea.AlmacenSalida == null ? string.Empty : pedidoLinea.AlmacenSalida.Nombre,
                            FechaLlegadaClienteReq = pedidoLinea.FechaLlegadaClienteReq,
                            FechaLlegadaClienteConf = pedidoLinea.FechaLlegadaClienteConf,
                            Precio = pedidoLinea.Precio,
                            Importe = pedidoLinea.Importe
                        });
                    }

                    toReturn.Add(printLinea);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Método auxiliar para realizar la copia de un nuevo pedido.
        /// </summary>
        /// <param name="baseEntity">Entidad Base a copiar.</param>
        /// <returns>Nuevo elemento clonado.</returns>
        private Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas.PedidoComercial CopiarPedidoComercial(Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas.PedidoComercial baseEntity)
        {
            PedidoComercial newEntity = PedidoComercialFactory.CreatePedidoComercial();

            // A fresh factory entity receives the copied values, and the commercial fields and
            // references are then assigned explicitly. Notes are recreated as new entities, so the
            // clone shares no note instances with the source.
            newEntity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(newEntity, baseEntity, true);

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
            newEntity.SerieComercial = baseEntity.SerieComercial;
            newEntity.Cliente = baseEntity.Cliente;
            newEntity.Moneda = baseEntity.Moneda;
            newEntity.FormaPago = baseEntity.FormaPago;
            newEntity.TarifaDescuentos = baseEntity.TarifaDescuentos;
            newEntity.TarifaPrecios = baseEntity.TarifaPrecios;
            newEntity.Idioma = baseEntity.Idioma;
            newEntity.TipoEfecto = baseEntity.TipoEfecto;
            newEntity.AlmacenOrigen = baseEntity.AlmacenOrigen;
            newEntity.DomicilioDestino = baseEntity.DomicilioDestino;

            Nota nota;
            foreach (var notaEntity in baseEntity.Notas)
            {
                nota = NotaFactory.CreateNota();
                nota.Tipo = notaEntity.Tipo != null ? this.RepositoryFactory.GetById<TipoNota>(notaEntity.Tipo.Id) : null;
                nota.Contenido = notaEntity.Contenido;

                newEntity.Notas.Add(nota);
            }

            // Lines are cloned one by one, each into a new line entity with its own new notes.
            foreach (var linea in baseEntity.Lineas)
                newEntity.Lineas.Add(this.CloneLineaPedido(linea));

            return newEntity;
        }

        /// <summary>
        /// Método auxiliar para realizar la copia de un nuevo elemento.
        /// </summary>
        /// <param name="toClone">Elemento a copiar.</param>
        /// <returns>Nuevo elemento clonado.</returns>
        private Domicilio CloneDomicilioCliente(Domicilio toClone)
        {
            // Type, street type, province, town and country are set through the Domicilio's own
            // methods after the property copy.
            Domicilio toReturn = DomicilioFactory.CreateDomicilio();

            toReturn = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(toReturn, toClone, true);

            toReturn.AssignTipoDomicilio(toClone.DomicilioSocial);
            toReturn.TipoDireccion = toClone.TipoDireccion;
            toReturn.WithTipoVia(toClone.TipoVia);
            toReturn.CalificacionNumero = toClone.CalificacionNumero;
            toReturn.TipoNumero = toClone.TipoNumero;
            toReturn.WithProvincia(toClone.Provincia);
            toReturn.WithPoblacion(toClone.Poblacion);
            toReturn.AssignPais(toClone.Pais);

            return toReturn;
        }

        /// <summary>
        /// Método auxiliar para realizar la copia de un nuevo elemento.
        /// </summary>
        /// <param name="toClone">Elemento a copiar.</param>
        /// <returns>Objeto Nota Clonado.</returns>
        private Nota CloneNota(Nota toClone)
        {
            Nota toReturn = NotaFactory.CreateNota();

            // The note type is shared with the source, while the other values come from the
            // replicator.
            toReturn = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(toReturn, toClone, true);
            toReturn.Tipo = toClone.Tipo;

            return toReturn;
        }

        /// <summary>
        /// Método auxiliar para realizar la copia de un nuevo elemento.
        /// </summary>
        /// <param name="toClone">Elemento a copiar.</param>
        /// <returns>Linea Pedido Clonada.</returns>
        private LineaPedido CloneLineaPedido(LineaPedido toClone)
        {
            LineaPedido toReturn = LineaPedidoFactory.CreateLineaPedido();

            toReturn = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(toReturn, toClone, true);

            toReturn.Articulo = toClone.Articulo;
            toReturn.AlmacenSalida = toClone.AlmacenSalida;
            foreach (var nota in toClone.Notas)
                toReturn.Notas.Add(this.CloneNota(nota));

            // The representatives, IVA and IGIC are reloaded from the repository by Id. The
            // article and warehouse are assigned as the same instances.
            toReturn.Representante1 = toClone.Representante1 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante1.Id);
            toReturn.Representante2 = toClone.Representante2 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante2.Id);
            toReturn.Representante3 = toClone.Representante3 == null ? null : this.RepositoryFactory.GetById<RepresentanteComercial>(toClone.Representante3.Id);
            toReturn.IVA = toClone.IVA == null ? null : this.RepositoryFactory.GetById<IVA>(toClone.IVA.Id);
            toReturn.IGIC = toClone.IGIC == null ? null : this.RepositoryFactory.GetById<IGIC>(toClone.IGIC.Id);

            return toReturn;
        }
    }
}
