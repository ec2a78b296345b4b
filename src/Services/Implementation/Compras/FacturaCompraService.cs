/*
 * Handles supplier purchase invoices (FacturaCompra) per company: listing them, building a blank
 * or cloned invoice DTO, turning a DTO back into an entity, validating it, deleting it, and
 * supplying lookup lists and the next invoice number. Fields shared by the whole purchase cycle
 * are mapped and copied by the CicloCompraService base; this class adds what is specific to
 * invoices. Repository access goes through RepositoryFactory, and entity/DTO conversion goes
 * through ProjectedAs with TypeAdapter. Deleting follows a fixed order: first unlink goods
 * receipts, then remove references, then run the base delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Services.Implementation.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Validation.Facturacion.Compras;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Compras;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Compras
{
    /// <summary>
    /// The generic arguments tie the shared purchase-cycle logic to the invoice entity, its edit
    /// DTO and its list DTO.
    /// </summary>
    public class FacturaCompraService : CicloCompraService<FacturaCompra, FacturaCompraDto, FacturaCompraListDto>, IFacturaCompraService
    {
        #region Constructors
        /// <summary>
        /// All collaborators are handed straight to the base class, which holds them, so this class
        /// adds no state of its own.
        /// </summary>
        public FacturaCompraService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, ICalculoStockService calculoStockService)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker, calculoStockService)
        {
        }
        #endregion

        #region Implementation of IFacturaCompraService
        public IList<FacturaCompraListDto> GetAllFacturasComprassByEmpresa(EmpresaDto empresa)
        {
            // The filter compares only the company Id, so the EmpresaDto passed in needs nothing
            // more than a valid Id.
            ISpecification<FacturaCompra> spec = new DirectSpecification<FacturaCompra>(x => x.Empresa.Id == empresa.Id);
            IList<FacturaCompra> facturasCompras = RepositoryFactory.GetAllMatching(spec).ToList();

            // Each invoice is projected to its list DTO one at a time. The overload used here
            // takes no TypeAdapter.
            List<FacturaCompraListDto> comprasDto = new List<FacturaCompraListDto>();
            foreach (FacturaCompra item in facturasCompras)
            {
                FacturaCompraListDto facturaComprasDto = item.ProjectedAs<FacturaCompraListDto>();
                comprasDto.Add(facturaComprasDto);
            }

            return comprasDto;
        }

        public override void Delete(int entityId)
        {
            // Goods receipts can point at this invoice; each link is cleared and saved first so
            // the invoice row is not still referenced when it is deleted.
            ISpecification<RecepcionCompra> specRecepcion = new DirectSpecification<RecepcionCompra>(x => x.FacturaCompra != null && x.FacturaCompra.Id == entityId);
            foreach (RecepcionCompra recepcion in RepositoryFactory.GetAllMatching(specRecepcion).ToList())
            {
                recepcion.FacturaCompra = null;
                RepositoryFactory.SaveOrUpdate(recepcion);
            }

            // Runs after the receipts are detached and before the base delete removes the invoice
            // itself.
            DeleteReferencias(entityId);

            base.Delete(entityId);
        }

        public override FacturaCompraDto Clone(int entityId)
        {
            FacturaCompra entity = RepositoryFactory.GetById<FacturaCompra>(entityId);

            // The copy begins from a fresh factory entity, so it has its own identity, and the
            // base copies the cycle fields onto it.
            FacturaCompra factura = CopiarFacturaCompra(entity);
            // The company is set here because CopiarFacturaCompra does not assign it.
            factura.Empresa = entity.Empresa;

            return factura.ProjectedAs<FacturaCompraDto>(TypeAdapter);
        }

        public override FacturaCompra EntityFromDto(FacturaCompraDto dto)
        {
            FacturaCompra entity;
            // New DTOs start from a factory entity. Existing ones reload the stored entity, so its
            // unmapped fields keep their saved values.
            if (dto.IsNew)
                entity = FacturaCompraFactory.CreateFacturaCompra();
            else
                entity = RepositoryFactory.GetById<FacturaCompra>(dto.Id);

            entity = entity.CopyPropertyValuesFromDto(dto);

            // Fills in the purchase-cycle fields after the plain properties are copied, so the
            // base mapping is applied last for those fields.
            entity = base.EntityCicloCompraFromDto(entity, dto);

            // The state is loaded by Id as a tracked entity instead of being taken from the DTO's
            // copy.
            entity.Estado = RepositoryFactory.GetById<EstadoFacturaCompra>(dto.Estado.Id);

            return entity;
        }

        public override FacturaCompraDto NewDto()
        {
            FacturaCompraDto dto = FacturaCompraFactory.CreateFacturaCompra().ProjectedAs<FacturaCompraDto>(TypeAdapter);

            // A new invoice starts in the state whose Codigo equals "1".
            ISpecification<EstadoFacturaCompra> specEstado = new DirectSpecification<EstadoFacturaCompra>(x => x.Codigo.CompareTo("1") == 0);
            dto.Estado = RepositoryFactory.GetAllMatching(specEstado).FirstOrDefault().ProjectedAs<EstadoFacturaCompraDto>(TypeAdapter);

            // Uses local server time, not UTC.
            dto.FechaFactura = DateTime.Now;

            return dto;
        }

        protected override bool Validate(FacturaCompra entity)
        {
            FacturaCompraValidator validator = new FacturaCompraValidator();
            InternalValidationResult validationResult = validator.Validate(entity);

            // A null result from the validator counts as invalid.
            return (validationResult != null && validationResult.IsValid);
        }

        public override IList<EstadoCicloCompraDto> GetEstados()
        {
            // Returns every invoice state, with no company filter.
            IList<EstadoCicloCompraDto> estados = RepositoryFactory
                .GetAll<EstadoFacturaCompra>()
                .ProjectedAsCollection<EstadoFacturaCompra, EstadoCicloCompraDto>(TypeAdapter);

            return estados;
        }

        public override IList<TipoNotaDto> GetTiposNota(EmpresaDto empresa)
        {
            // Keeps only the note types of this company that are flagged to apply to suppliers.
            ISpecification<TipoNota> specTipoNota =
                new DirectSpecification<TipoNota>(x => x.Empresa.Id == empresa.Id && x.AplicarEnProveedor);
            IList<TipoNota> tiposNota = RepositoryFactory.GetAllMatching(specTipoNota).ToList();

            return
                tiposNota.ProjectedAsCollection<TipoNota, TipoNotaDto>();
        }

        public override IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa)
        {
            ISpecification<EmpresaFacturacion> specEmpresaFacturacion =
                new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);
            // Takes the series list from the first billing-settings row of the company, if one
            // exists.
            IList<SerieComercial> series =
                RepositoryFactory.GetAllMatching(specEmpresaFacturacion).Select(c => c.SeriesComerciales).FirstOrDefault();

            // If the company has no billing settings, an empty list is returned instead of null.
            if (series == null)
                return new List<SerieComercialDto>();

            // Only series marked for purchases (Compras) are returned.
            return series.Where(c => c.Compras).ProjectedAsCollection<SerieComercial, SerieComercialDto>();
        }

        public override MonedaDto GetMonedaPorDefecto(EmpresaDto empresa)
        {
            ISpecification<EmpresaFacturacion> specEmpresaFacturacion =
                new DirectSpecification<EmpresaFacturacion>(x => x.Empresa.Id == empresa.Id);
            Moneda moneda =
                RepositoryFactory.GetAllMatching(specEmpresaFacturacion).Select(c => c.Moneda).FirstOrDefault();

            // Uses the company's billing currency. If the company has none, it falls back to the
            // Moneda stored with Id 1.
            return moneda != null
                       ? moneda.ProjectedAs<MonedaDto>(TypeAdapter)
                       : RepositoryFactory.GetById<Moneda>(1).ProjectedAs<MonedaDto>(TypeAdapter);
        }

        public override int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie)
        {
            // Numbering is counted separately for each company and commercial series.
            ISpecification<FacturaCompra> spec = new DirectSpecification<FacturaCompra>(x => x.Empresa.Id == empresa.Id && x.SerieComercial.Id == serie.Id);
            IList<string> codigos = RepositoryFactory.GetAllMatching(spec).Select(x => x.Codigo).ToList();

            int codigoMayor = 0;
            int actual;
            if (codigos != null && codigos.Count >= 0)
            {
                foreach (string codigo in codigos)
                {
                    // Codes that are not integers are skipped. For example, "3", "10" and "A7"
                    // give a highest value of 10.
                    if (Int32.TryParse(codigo, out actual))
                        codigoMayor = codigoMayor > actual ? codigoMayor : actual;
                }
            }

            // Returns one more than the highest numeric code: 11 in the example above, or 1 when
            // there are no numeric codes at all.
            return codigoMayor + 1;
        }
        #endregion

        #region Private Methods
        private FacturaCompra CopiarFacturaCompra(FacturaCompra baseEntity)
        {
            FacturaCompra entity = FacturaCompraFactory.CreateFacturaCompra();
            entity = base.CopiarCicloCompra(entity, baseEntity) as FacturaCompra;

            return entity;
        }
        #endregion
    }
}
