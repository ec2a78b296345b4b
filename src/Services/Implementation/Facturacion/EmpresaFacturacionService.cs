/*
 * Serves the billing data attached to a company: it lists, fetches, creates, clones, deletes and
 * validates records, and turns DTOs back into EmpresaFacturacion entities. Reads go through
 * RepositoryFactory and are projected to DTOs with ProjectedAs. EntityFromDto rebuilds an entity
 * in a fixed order. It copies scalar values, converts the company through the injected company
 * service, attaches the company's fiscal-year-and-activity record, and then rebuilds the
 * commercial series, which read that record. GetById and NewDto build an unsaved billing entity
 * when an existing company has none yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Evolution.Application.Services.Implementation.Maestros;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Exceptions;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Application.Authorization;
using Ralrolio.Evolution.Application.Services.Interfaces.Maestros;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Facturacion;
using Ralrolio.Evolution.Domain.Factories.Maestros;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Facturacion;
using Ralrolio.Evolution.Facturacion.Domain.Factories.Facturacion;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Facturacion
{
    using Ralrolio.Evolution.Application.Services.Implementation.Empresas;
    using Ralrolio.Evolution.Domain.Entities.Empresas;
    using Ralrolio.Evolution.Domain.Entities.Facturacion;
    using Dto.Facturacion;

    /// <summary>
    /// The base class supplies RepositoryFactory, TypeAdapter, AuthorizationManager and base
    /// Delete. This class overrides reads, DTO conversion, cloning, deletion and validation for
    /// billing records keyed to a company.
    /// </summary>
    public class EmpresaFacturacionService : EmpresaConEjercicioFiscalYActividadService<EmpresaFacturacion, EmpresaFacturacionDto, EmpresaFacturacionListDto>, IEmpresaFacturacionService
    {
        /// <summary>
        /// The first four dependencies go to the base class. The company service is kept for
        /// converting company DTOs in EntityFromDto and CreateEmpresa.
        /// </summary>
        public EmpresaFacturacionService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter,
                              IAuthorizationManager authorizationManager,
                              IEntityDuplicateChecker duplicateChecker,
                              IEmpresaService empresaService,
                              IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            EmpresaService = empresaService;
            RepositoryFactoryString = repositoryFactoryString;
        }


        #region Propiedades

        /// <summary>
        /// Repository factory for entities whose identifier type is string, held alongside the
        /// int-keyed base RepositoryFactory.
        /// </summary>
        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString { get; set; }
        private IEmpresaService EmpresaService { get; set; }
   
        /// <summary>
        /// Used by the base class to create blank entities. The factory's parameterless overload
        /// creates a billing entity with no company assigned.
        /// </summary>
        protected override Func<EmpresaFacturacion> EntityConstructor
        {
            get { return () => EmpresaFacturacionFactory.CreateEmpresa(); }
        }

        /// <summary>
        /// A new list is built on each access and names only the Empresa navigation property for
        /// the base class.
        /// </summary>
        protected override IList<System.Linq.Expressions.Expression<Func<EmpresaFacturacion, object>>> RelatedProperties
        {
            get
            {
                return new List<System.Linq.Expressions.Expression<Func<EmpresaFacturacion, object>>>
                {
                    x => x.Empresa,
                };
            }
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Yields one item per stored billing record, not per company, so companies without billing
        /// data are left out.
        /// </summary>
        public override IList<EmpresaFacturacionListDto> GetAll()
        {
            return BuildEmpresaList();
        }

        /// <summary>
        /// entityId is a company id, not a billing record id. A missing company throws. An existing
        /// company with no billing record gets a freshly created, unsaved billing entity, so the
        /// returned DTO may be new.
        /// </summary>
        public override EmpresaFacturacionDto GetById(int entityId)
        {
            Empresa empresa = ObtenerEmpresaPorId(entityId);
            if (empresa == null)
            {
                throw new InvalidOperationException("No se encuentra la empresa con el id seleccionado");
            }

            Ralrolio.Evolution.Application.Dto.Empresas.EmpresaDto dto = empresa.ProjectedAs<Ralrolio.Evolution.Application.Dto.Empresas.EmpresaDto>();

            EmpresaFacturacion entity = ObtenerInfoFacturacionPorEmpresa(empresa);
            if (entity == null)
            {
                entity = EmpresaFacturacionFactory.CreateEmpresa(empresa);
            }

            EmpresaFacturacionDto empresaDto = entity.ProjectedAs<EmpresaFacturacionDto>();

            return empresaDto;
        }

        /// <summary>
        /// Projects every stored tax through the TypeAdapter, with no filtering by series or
        /// company.
        /// </summary>
        public IList<Ralrolio.Evolution.Application.Dto.Facturacion.Articulos.ImpuestoDto> GetImpuestosDeSerieComercial()
        {
            IList<Ralrolio.Evolution.Application.Dto.Facturacion.Articulos.ImpuestoDto> dtos = RepositoryFactory.GetAll<Ralrolio.Evolution.Domain.Entities.Facturacion.Impuesto>().ProjectedAsCollection<Ralrolio.Evolution.Domain.Entities.Facturacion.Impuesto, Ralrolio.Evolution.Application.Dto.Facturacion.Articulos.ImpuestoDto>(TypeAdapter);
            return dtos;
        }

        /// <summary>
        /// Same result as GetAll, which delegates to BuildEmpresaList.
        /// </summary>
        public IList<EmpresaFacturacionListDto> GetEmpresas()
        {
            return GetAll();
        }

        /// <summary>
        /// Plain company DTOs for all companies, without any billing data attached.
        /// </summary>
        public IList<Ralrolio.Evolution.Application.Dto.Empresas.EmpresaDto> GetEmpresasMaster()
        {
            return RepositoryFactory.GetAll<Empresa>().ProjectedAsCollection<Empresa, Ralrolio.Evolution.Application.Dto.Empresas.EmpresaDto>();
        }

        /// <summary>
        /// A blank series from the factory, projected so a client can fill it in before saving.
        /// </summary>
        public Ralrolio.Evolution.Application.Dto.Facturacion.Articulos.SerieComercialDto NewSerieComercialDto()
        {
            return SerieComercialFactory.CreateSerieComercial().ProjectedAs<Ralrolio.Evolution.Application.Dto.Facturacion.Articulos.SerieComercialDto>(TypeAdapter);
        }

        /// <summary>
        /// Chooses a tax from the fiscal year whose description equals the current year. A year
        /// with IVA and no IGIC loads the tax with id 1. IGIC without IVA loads id 2. Both or
        /// neither returns null, and a null fiscal-year list returns null.
        /// </summary>
        public Ralrolio.Evolution.Application.Dto.Facturacion.Articulos.ImpuestoDto GetImpuestoSerieComercial(Ralrolio.Evolution.Application.Dto.Empresas.EmpresaDto dto)
        {
            // If no fiscal year description matches, the loop ends with 0 and the tax with id 0 is
            // requested at the end.
            int tipoImpuesto = 0;
            // Kept as text because it is compared with Descripcion, which must equal the year's
            // digits exactly, with no padding or suffix.
            String anio = DateTime.Now.Year.ToString();

            if (dto.EjerciciosFiscales != null)
            {
                foreach (Ralrolio.Evolution.Application.Dto.Empresas.EjerciciosFiscales.EjercicioFiscalDto c in dto.EjerciciosFiscales)
                {
                    if (c.Descripcion == anio)
                    {
                        if (c.TieneIVA == true && !c.TieneIGIC)
                            tipoImpuesto = 1;
                        else if (c.TieneIVA == false && c.TieneIGIC == true)
                            tipoImpuesto = 2;
                        else
                            return null;
                        // Only the first fiscal year matching the current year decides the tax;
                        // any later duplicates are ignored.
                        break;
                    }
                }

                return RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Facturacion.Impuesto>(tipoImpuesto).ProjectedAs<Ralrolio.Evolution.Application.Dto.Facturacion.Articulos.ImpuestoDto>(TypeAdapter);
            }
            else return null;
        }

        /// <summary>
        /// All currencies, projected with the TypeAdapter for selection lists.
        /// </summary>
        public IList<Ralrolio.Evolution.Application.Dto.Maestros.MonedaDto> GetMonedas()
        {
            IList<Ralrolio.Evolution.Application.Dto.Maestros.MonedaDto> dtos = RepositoryFactory.GetAll<Moneda>().ProjectedAsCollection<Moneda, Ralrolio.Evolution.Application.Dto.Maestros.MonedaDto>(TypeAdapter);
            return dtos;
        }

        /// <summary>
        /// Builds a blank company, projects it to a DTO and passes it through CreateEmpresa, which
        /// converts it back to an entity via the company service and wraps it in a new billing
        /// entity.
        /// </summary>
        public override EmpresaFacturacionDto NewDto()
        {
            return CreateEmpresa(Ralrolio.Evolution.Domain.Factories.Empresas.EmpresaFactory.CreateEmpresa().ProjectedAs<Ralrolio.Evolution.Application.Dto.Empresas.EmpresaDto>());
        }

        /// <summary>
        /// Only companies that already exist may receive billing data here; a DTO flagged as new
        /// throws before any conversion.
        /// </summary>
        public EmpresaFacturacionDto NewDto(Ralrolio.Evolution.Application.Dto.Empresas.EmpresaDto empresa)
        {
            if (empresa.IsNew)
            {
                throw new InvalidOperationException("Empresa has to exist");
            }

            return CreateEmpresa(empresa);
        }

        /// <summary>
        /// Converts dto to entity. Relations will also be converted from Dto
        /// </summary>
        public override EmpresaFacturacion EntityFromDto(EmpresaFacturacionDto dto)
        {
            // A new DTO starts from a blank entity, while an existing one loads by dto.Id so
            // unmapped state of the stored record is kept.
            EmpresaFacturacion entity;
            if (dto.IsNew)
                entity = EmpresaFacturacionFactory.CreateEmpresa();
            else
                entity = GetEntityById(dto.Id);

            // Now copy values from source to entity
            entity = entity.CopyPropertyValuesFromDto(dto);
            // Must precede the next lookup, which filters on entity.Empresa.Id.
            entity.AssignEmpresa(EmpresaService.EntityFromDto(dto.Empresa));

            // Get the EmpresaConEjercicioFiscalYActividad
            entity.AssignEmpresaConEjercicioFiscalYActividad(RepositoryFactory
                .GetAll<EmpresaConEjercicioFiscalYActividad>()
                .Where(c => c.Empresa.Id == entity.Empresa.Id)
                .FirstOrDefault());

            // Runs after the fiscal-year-and-activity record is attached, because series whose
            // accounting company is this company resolve their activity from that record's
            // Actividades.
            FillSeriesComerciales(entity, dto);

            // With no currency in the DTO, no currency lookup is made and entity.Moneda is not
            // reassigned here.
            if (dto.Moneda != null)
            {
                entity.Moneda = RepositoryFactory.GetById<Moneda>(dto.Moneda.Id);
            }

            return entity;
        }

        /// <summary>
        /// Copies the specified entity
        /// </summary>
        public override EmpresaFacturacionDto Clone(int entityId)
        {
            // entityId is a company id. The company is copied by the base CloneEmpresa, and the
            // billing record is then found through that original company id.
            var empresa = CloneEmpresa(RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Empresas.Empresa>(entityId));

            DirectSpecification<EmpresaFacturacion> spec = new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == entityId);
            EmpresaFacturacion result = RepositoryFactory.GetAllMatching(spec).FirstOrDefault();

            EmpresaFacturacion entity = EmpresaFacturacionFactory.CreateEmpresa();
            entity.AssignEmpresa(empresa);

            // The copy happens only when the source company has billing data. Otherwise the clone
            // carries just the copied company. The second argument true is passed through to
            // CopyPropertyValuesFromDto.
            if (result != null)
                entity = entity.CopyPropertyValuesFromDto(result, true);

            return entity.ProjectedAs<EmpresaFacturacionDto>(TypeAdapter);
        }

        /// <summary>
        /// Unlike GetById, entityId here is the billing record id. The permission check runs before
        /// any repository access, so unauthorized calls throw UnauthorizedException without
        /// querying.
        /// </summary>
        public override void Delete(int entityId)
        {
            if (!AuthorizationManager.HasPermission(RalrolioPermissions.EliminarEmpresaContabilidad.ToString()))
            {
                throw new UnauthorizedException()
                    .WithViolatedPermission(RalrolioPermissions.EliminarEmpresaContabilidad.ToString())
                    .WithEntityType(typeof(EmpresaFacturacion).Name)
                    .WithOperationtype("Delete");
            }

            DirectSpecification<EmpresaFacturacion> spec = new DirectSpecification<EmpresaFacturacion>(x => x.Id == entityId);
            EmpresaFacturacion result = RepositoryFactory.GetAllMatching(spec).FirstOrDefault();

            // A missing billing record throws a plain Exception rather than calling base Delete.
            if (result != null)
                base.Delete(result.Id);
            else
                throw new Exception("No Contabilidad Found");
        }

        #endregion

        #region Métodos Protegidos

        /// <summary>
        /// Passes or fails solely on the entity's own Validate result; only IsValid is read.
        /// </summary>
        protected override bool Validate(EmpresaFacturacion entity)
        {
            return entity.Validate().IsValid;
        }

        #endregion

        #region Métodos Privados
        /// <summary>
        /// Returns null when the company has no billing record, whereas GetById builds a new one in
        /// that case.
        /// </summary>
        public Ralrolio.Evolution.Facturacion.Application.Dto.Facturacion.EmpresaFacturacionDto GetEmpresaFacturacionByEmpresaId(int idEmpresa)
        {
            DirectSpecification<EmpresaFacturacion> spec = new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == idEmpresa);

            EmpresaFacturacion result = RepositoryFactory.GetAllMatching(spec).FirstOrDefault();
            if (result == null)
            {
                return null;
            }
            return result.ProjectedAs<Ralrolio.Evolution.Facturacion.Application.Dto.Facturacion.EmpresaFacturacionDto>();
        }

        /// <summary>
        /// Acts only when the DTO lists at least one series. A null or empty list leaves the
        /// entity's existing series untouched, so this path cannot empty the collection.
        /// </summary>
        private void FillSeriesComerciales(EmpresaFacturacion entity, EmpresaFacturacionDto dto)
        {
            if (dto != null && dto.SeriesComerciales != null && dto.SeriesComerciales.Count > 0)
            {
                List<SerieComercial> series = new List<Ralrolio.Evolution.Domain.Entities.Facturacion.SerieComercial>();

                foreach (var serieDto in dto.SeriesComerciales)
                    series.Add(GetSerieComercialFromDto(serieDto, entity, dto));

                // All DTOs are converted before the collection is cleared. Every series, including
                // existing ones loaded by id, is then re-added through AddSerieComercial.
                if (entity.SeriesComerciales != null)
                    entity.SeriesComerciales.Clear();

                foreach (var serie in series)
                    entity.AddSerieComercial(serie);
            }
        }

        /// <summary>
        /// Starts from a blank series for new DTOs or the stored one for existing DTOs. After
        /// copying values, it re-resolves the accounting company, activity and tax from the
        /// repository by id.
        /// </summary>
        private Ralrolio.Evolution.Domain.Entities.Facturacion.SerieComercial GetSerieComercialFromDto(Ralrolio.Evolution.Application.Dto.Facturacion.Articulos.SerieComercialDto serieDto, EmpresaFacturacion entity, EmpresaFacturacionDto dto)
        {
            Ralrolio.Evolution.Domain.Entities.Facturacion.SerieComercial serie;

            // First check if entity needs to be new
            if (serieDto.IsNew)
                serie = SerieComercialFactory.CreateSerieComercial();
            else
                serie = this.GetSerieComercial(serieDto.Id);

            // Now copy values from source to entity
            serie = serie.CopyPropertyValuesFromDto(serieDto);

            if (serieDto.EmpresaParaContabilizar == null)
                serie.EmpresaParaContabilizar = null;
            else
                serie.EmpresaParaContabilizar = base.RepositoryFactory.GetById<Empresa>(serieDto.EmpresaParaContabilizar.Id);

            // When the accounting company is the billing company itself (dto.Empresa.Id equal),
            // the activity is matched by IsTheSame among
            // entity.EmpresaConEjercicioFiscalYActividad.Actividades and becomes null if none
            // matches. Any other company's activity is loaded by id.
            if (serieDto.ActividadParaContabilizar == null)
                serie.ActividadParaContabilizar = null;
            else
                if (serieDto.EmpresaParaContabilizar != null && dto.Empresa.Id == serieDto.EmpresaParaContabilizar.Id)
                    serie.ActividadParaContabilizar = entity.EmpresaConEjercicioFiscalYActividad.Actividades.Where(c => serieDto.ActividadParaContabilizar.IsTheSame(c)).FirstOrDefault();
                else
                    serie.ActividadParaContabilizar = base.RepositoryFactory.GetById<Actividad>(serieDto.ActividadParaContabilizar.Id);

            // A null tax in the DTO clears the series tax instead of keeping the previous one.
            if (serieDto.Impuesto == null)
                serie.Impuesto = null;
            else
                serie.Impuesto = base.RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Facturacion.Impuesto>(serieDto.Impuesto.Id);

            return serie;
        }

        private Ralrolio.Evolution.Domain.Entities.Facturacion.SerieComercial GetSerieComercial(int id)
        {
            return base.RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Facturacion.SerieComercial>(id);
        }

        /// <summary>
        /// Obtiene la empresa con el id indicado
        /// </summary>
        /// <param name="id">Id de la empresa a obtener</param>
        private Empresa ObtenerEmpresaPorId(int id)
        {
            return base.RepositoryFactory.GetById<Empresa>(id);
        }

        /// <summary>
        /// Keeps only billing records with a non-null company whose id matches. Any runs the query
        /// once, and FirstOrDefault runs it again to fetch the first match.
        /// </summary>
        private EmpresaFacturacion ObtenerInfoFacturacionPorEmpresa(Empresa empresa)
        {
            var result = from x in RepositoryFactory.GetAll<EmpresaFacturacion>()
                         where
                             x.Empresa != null &&
                             x.Empresa.Id == empresa.Id
                         select
                            x;
            if (!result.Any())
            {
                return null;
            }

            return result.FirstOrDefault();
        }

        /// <summary>
        /// ToList materializes every billing record before building list items.
        /// </summary>
        private IList<EmpresaFacturacionListDto> BuildEmpresaList()
        {
            var entities = RepositoryFactory.GetAll<EmpresaFacturacion>().ToList();
            var dtos = new List<EmpresaFacturacionListDto>();
            foreach (var r in entities)
            {
                var ec = CrearListDto(r.Empresa);
                // Id holds the company id from CrearListDto, so IdDatosFacturacion carries the
                // billing record id. For example, billing record 7 for company 3 yields Id 3 and
                // IdDatosFacturacion 7.
                ec.IdDatosFacturacion = r.Id;
                dtos.Add(ec);
            }

            return dtos;
        }

        /// <summary>
        /// Reads DomicilioFiscal.Telefono directly, so each company passed in needs a non-null
        /// fiscal address.
        /// </summary>
        private static EmpresaFacturacionListDto CrearListDto(Empresa empresa)
        {
            var ec = new EmpresaFacturacionListDto
            {
                Id = empresa.Id,
                Codigo = empresa.Codigo,
                NifCif = empresa.NifCif,
                Nombre = empresa.NombreEmpresa,
                Telefono = empresa.DomicilioFiscal.Telefono,
            };
            return ec;
        }

        /// <summary>
        /// Crea dto completo (empresa, info de contabilidad, etc)
        /// </summary>
        private EmpresaFacturacionDto CreateEmpresa(Ralrolio.Evolution.Application.Dto.Empresas.EmpresaDto empresa)
        {
            // Guards the conversion below, which receives the DTO only after this check.
            if (empresa == null)
            {
                throw new ArgumentNullException("empresa");
            }

            EmpresaFacturacion entity = EmpresaFacturacionFactory.CreateEmpresa(EmpresaService.EntityFromDto(empresa));

            return entity.ProjectedAs<EmpresaFacturacionDto>(this.TypeAdapter);
        }

        #endregion

       

    }
}
