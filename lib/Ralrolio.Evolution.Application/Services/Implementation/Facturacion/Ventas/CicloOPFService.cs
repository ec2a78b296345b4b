/*
 * Maps the header shared by the sales documents from its dto and builds their footer.
 * EntityCicloOPFFromDto loads each header reference by id, rebuilds the notes and stores the
 * footer returned by the abstract CalculatePie, which a subclass can build from its typed lines
 * with the generic helper. That helper groups lines by tax rate and rounds bases, taxes and total
 * to two decimals; PieFromDto then copies the result into the entity's footer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Factories.Maestros;

namespace Ralrolio.Evolution.Application.Services.Implementation.Facturacion.Ventas
{
    /// <summary>
    /// Base of the sales document services: maps the shared header and computes the footer.
    /// </summary>
    public abstract class CicloOPFService<TEntity, TDto, TListDto> : BaseService<TEntity, TDto, TListDto>, ICicloOPFService<TDto, TListDto>
        where TEntity : CicloOPF
        where TDto : CicloOPFDto
    {
        protected CicloOPFService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, ICalculoStockService calculoStockService)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            CalculoStockService = calculoStockService;
        }

        protected ICalculoStockService CalculoStockService { get; private set; }

        /// <summary>
        /// Called on every mapping by EntityCicloOPFFromDto; its result becomes the entity's
        /// footer, so it has to reflect the dto's lines.
        /// </summary>
        public abstract PieCicloOPFDto CalculatePie(CicloOPFDto dto);

        public abstract MonedaDto GetMonedaPorDefecto(EmpresaDto empresa);

        public abstract SerieComercialDto GetSerieComercialByDefault(ClienteDto cliente, EmpresaDto empresa);

        public abstract int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie);

        public abstract IList<TipoNotaDto> GetTiposNota();

        public abstract IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa);

        /// <summary>
        /// Loads the header references from the dto's ids (a null one clears the reference), rebuilds
        /// the header notes from the dto and sets the footer computed from the dto's lines.
        /// </summary>
        protected TEntity EntityCicloOPFFromDto(TEntity entity, TDto dto)
        {
            // Every reference is reassigned on each mapping: a null nested dto sets null, so a
            // caller that omits a reference erases it.
            entity.Empresa = Load<Empresa>(dto.Empresa);
            entity.SerieComercial = Load<SerieComercial>(dto.SerieComercial);
            entity.Cliente = Load<Cliente>(dto.Cliente);
            entity.Moneda = Load<Moneda>(dto.Moneda);
            entity.FormaPago = Load<FormaPagoTercero>(dto.FormaPago);
            entity.TarifaDescuentos = Load<Tarifa>(dto.TarifaDescuentos);
            entity.TarifaPrecios = Load<Tarifa>(dto.TarifaPrecios);
            entity.Idioma = Load<Idioma>(dto.Idioma);
            entity.TipoEfecto = Load<TipoDocumento>(dto.TipoEfecto);
            entity.ViaEnvio = Load<ViaEnvio>(dto.ViaEnvio);
            entity.AlmacenOrigen = Load<Almacen>(dto.AlmacenOrigen);
            entity.DomicilioDestino = Load<DomicilioTercero>(dto.DomicilioDestino);
            entity.TipoOperacionVentaIVA = Load<TipoOperacionVentaIVA>(dto.TipoOperacionVentaIVA);
            entity.TipoOperacionVentaIGIC = Load<TipoOperacionVentaIGIC>(dto.TipoOperacionVentaIGIC);
            entity.Representante1 = Load<RepresentanteComercial>(dto.Representante1);
            entity.Representante2 = Load<RepresentanteComercial>(dto.Representante2);
            entity.Representante3 = Load<RepresentanteComercial>(dto.Representante3);

            // Notes are rebuilt: a note left out of the dto list is dropped from the entity, and
            // dto.Notas is iterated without a null check.
            entity.Notas.Clear();
            foreach (NotaDto notaDto in dto.Notas)
            {
                // New notes come from the factory; others are fetched by id, then overwritten with
                // the dto's text and type.
                Nota nota = notaDto.IsNew ? NotaFactory.CreateNota() : RepositoryFactory.GetById<Nota>(notaDto.Id);
                nota.Contenido = notaDto.Contenido;
                nota.Tipo = Load<TipoNota>(notaDto.Tipo);
                entity.Notas.Add(nota);
            }

            // The footer is recalculated from the dto each time, ignoring any Pie it carries; the
            // entity's existing footer object is reused when present.
            entity.Pie = PieFromDto(entity.Pie, CalculatePie(dto));
            return entity;
        }

        /// <summary>
        /// The footer of the lines: per tax rate the base (sum of the lines' amounts) and the tax on
        /// it, no withholdings, and the total of bases and taxes.
        /// </summary>
        protected PieCicloOPFDto CalculatePie<TLinea>(CicloOPFDto dto, IEnumerable<TLinea> lineas)
            where TLinea : LineaCicloOPFDto
        {
            var pie = new PieCicloOPFDto();
            // Null lines give an empty footer with total 0. Groups are keyed by rate and sorted
            // ascending, so lines at 21, 0 and 10 give rows 0, 10, 21.
            var porTipo = (lineas ?? Enumerable.Empty<TLinea>())
                .GroupBy(TipoImpositivo)
                .OrderBy(g => g.Key);
            foreach (var grupo in porTipo)
            {
                // Sums unrounded line amounts, then rounds once: 10.004 and 10.004 give 20.008,
                // stored as 20.01.
                double baseImponible = Redondear(grupo.Sum(l => l.Importe));
                // Tax is taken on the already rounded base: 100.00 at 21 gives 21.00; 33.33 at 10
                // gives 3.333, stored as 3.33.
                pie.PieImporte.Add(new PieLineaImporteDto { Porcentaje = grupo.Key, BaseImponible = baseImponible, Cuota = Redondear(baseImponible * grupo.Key / 100) });
            }
            // Adds the rounded bases and taxes and rounds again to clear floating-point residue:
            // 100.00 + 21.00 + 33.33 + 3.33 gives 157.66.
            pie.TotalPie = Redondear(pie.PieImporte.Sum(i => i.BaseImponible + i.Cuota));
            return pie;
        }

        /// <summary>
        /// The line's IVA percentage, else its IGIC's, else 0; a stored tax gives its stored rate.
        /// </summary>
        private double TipoImpositivo(LineaCicloOPFDto linea)
        {
            // A line with both taxes is grouped under its IVA rate; its IGIC is ignored.
            if (linea.IVA != null)
            {
                // The stored rate wins; the dto's percentage is used only when the lookup returns
                // null.
                return RepositoryFactory.GetById<IVA>(linea.IVA.Id)?.Porcentaje ?? linea.IVA.Porcentaje;
            }
            if (linea.IGIC != null)
            {
                return RepositoryFactory.GetById<IGIC>(linea.IGIC.Id)?.Porcentaje ?? linea.IGIC.Porcentaje;
            }
            // Untaxed lines form the 0 percent group, which still gets a row with tax 0.
            return 0;
        }

        private static double Redondear(double importe)
        {
            // Two decimals, with exact halves going away from zero rather than to even.
            return Math.Round(importe, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Creates the footer from the factory when the entity has none, then replaces its total
        /// and recreates all amount and withholding rows from the dto instead of matching old ones.
        /// </summary>
        private PieCicloOPF PieFromDto(PieCicloOPF pie, PieCicloOPFDto pieDto)
        {
            pie = pie ?? PieCicloOPFFactory.CreatePieCicloOPF();
            pie.TotalPie = pieDto.TotalPie;
            pie.PieImporte.Clear();
            foreach (PieLineaImporteDto importeDto in pieDto.PieImporte)
            {
                pie.PieImporte.Add(PieLineaImporteFactory.CreatePieLineaImporte().CopyPropertyValuesFromDto(importeDto, true));
            }
            pie.PieRetencion.Clear();
            foreach (PieLineaRetencionDto retencionDto in pieDto.PieRetencion)
            {
                pie.PieRetencion.Add(PieLineaRetencionFactory.CreatePieLineaRetencion().CopyPropertyValuesFromDto(retencionDto, true));
            }
            return pie;
        }

        /// <summary>
        /// A null dto yields null, which is how the mapping clears a reference.
        /// </summary>
        private T Load<T>(BaseDto dto)
            where T : Entity
        {
            return dto == null ? null : RepositoryFactory.GetById<T>(dto.Id);
        }
    }
}
