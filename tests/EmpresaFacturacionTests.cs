/*
 * Tests the service that keeps one billing profile per company, checking listing, opening by
 * company, creation, saving with series, cloning, deletion rights, lookups and display. Each test
 * builds a fresh Escenario, so no test shares the in-memory store or seed rows of another.
 * Servicio wires the profile service and an inner EmpresaService over that same store, adapter and
 * authorization. Guardar creates and saves a profile with sales series named by its texts, and
 * most tests start from such a profile before calling the service or reading the store directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain.Exceptions;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Empresas.EjerciciosFiscales;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Services.Implementation.Maestros;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Facturacion.Application.Dto.Facturacion;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Facturacion;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;
using Xunit;

namespace Ralrolio.Evolution.Facturacion.Tests
{
    public class EmpresaFacturacionTests
    {
        /// <summary>
        /// The same store goes into two argument positions, and the inner EmpresaService shares it
        /// too, so a company written while saving a profile lands where the test later reads it.
        /// </summary>
        private static EmpresaFacturacionService Servicio(Escenario e)
        {
            return new EmpresaFacturacionService(e.Store, e.Adapter, e.Autorizacion, null, new EmpresaService(e.Store, e.Adapter, e.Autorizacion, null), e.Store);
        }

        /// <summary>
        /// Starts from the service's own new series so defaults match what the service would build,
        /// then marks it as a sales series with the given text.
        /// </summary>
        private static SerieComercialDto Serie(EmpresaFacturacionService servicio, string texto)
        {
            var serie = servicio.NewSerieComercialDto();
            serie.Serie = texto;
            serie.Ventas = true;
            return serie;
        }

        /// <summary>
        /// With no texts the profile gets an empty collection rather than null; a null list means
        /// "keep the stored series", as the series test shows, so the two must not be confused.
        /// </summary>
        private static EmpresaFacturacionDto Guardar(EmpresaFacturacionService servicio, EmpresaDto empresa, params string[] series)
        {
            var perfil = servicio.NewDto(empresa);
            perfil.SeriesComerciales = new ObservableCollection<SerieComercialDto>(series.Select(s => Serie(servicio, s)));
            return servicio.Save(perfil);
        }

        [Fact]
        public void ListaUnaFilaPorPerfilConLosDatosDeSuEmpresa()
        {
            // The second company has no profile, which makes the single-row assertions below show
            // that only companies with a profile are listed.
            var e = new Escenario();
            var servicio = Servicio(e);
            var empresa = e.NuevaEmpresa("001");
            e.NuevaEmpresa("002");
            // NifCif is set only on the DTO after the company was stored, yet the row shows B123,
            // so the value travels with the profile saved below.
            empresa.NifCif = "B123";
            // The phone is written on the stored entity's fiscal address rather than on the DTO,
            // so the listing must read it from there.
            e.Store.GetById<Empresa>(empresa.Id).DomicilioFiscal.Telefono = "950000000";
            Guardar(servicio, empresa, "V");

            var fila = Assert.Single(servicio.GetAll());
            // Comparing object arrays lets one assertion report every column of the row at once.
            Assert.Equal(new object[] { empresa.Id, "001", "Empresa 001", "B123", "950000000", true },
                new object[] { fila.Id, fila.Codigo, fila.Nombre, fila.NifCif, fila.Telefono, fila.TieneDatosFacturacion });
            Assert.Single(servicio.GetEmpresas());
        }

        [Fact]
        public void AbrePorEmpresaElPerfilOUnoNuevoYRechazaUnaEmpresaDesconocida()
        {
            var e = new Escenario();
            var servicio = Servicio(e);
            var conPerfil = e.NuevaEmpresa("001");
            var sinPerfil = e.NuevaEmpresa("002");
            var guardado = Guardar(servicio, conPerfil, "V");

            // GetById is given a company id and returns that company's saved profile, whose Id
            // matches the one Save returned.
            var abierto = servicio.GetById(conPerfil.Id);
            Assert.Equal(guardado.Id, abierto.Id);
            Assert.Equal("V", Assert.Single(abierto.SeriesComerciales).Serie);
            // A company without a profile yields a new, unsaved profile bound to it instead of
            // null.
            var nuevo = servicio.GetById(sinPerfil.Id);
            Assert.True(nuevo.IsNew);
            Assert.Equal(sinPerfil.Id, nuevo.Empresa.Id);
            // 99 is an id expected to match no company, and the service throws rather than
            // building a profile for it.
            Assert.Throws<InvalidOperationException>(() => servicio.GetById(99));
            Assert.Equal(guardado.Id, servicio.GetEmpresaFacturacionByEmpresaId(conPerfil.Id).Id);
            // Unlike GetById, this lookup returns null when the company has no profile.
            Assert.Null(servicio.GetEmpresaFacturacionByEmpresaId(sinPerfil.Id));
        }

        [Fact]
        public void NuevoPerfilParaEmpresaNuevaOGuardadaPeroNoParaUnaSinGuardar()
        {
            var e = new Escenario();
            var servicio = Servicio(e);
            var empresa = e.NuevaEmpresa("001");

            // Without an argument the new profile carries a new, unsaved company of its own.
            Assert.True(servicio.NewDto().Empresa.IsNew);
            var perfil = servicio.NewDto(empresa);
            Assert.True(perfil.IsNew);
            Assert.Equal(empresa.Id, perfil.Empresa.Id);
            // A company DTO that was never stored is refused, while a stored one is accepted
            // above.
            Assert.Throws<InvalidOperationException>(() => servicio.NewDto(new EmpresaDto()));
        }

        [Fact]
        public void GuardaElPerfilConSuEmpresaMonedaYSeries()
        {
            var e = new Escenario();
            var servicio = Servicio(e);
            // The profile starts with a new company, so saving it must also store the company,
            // checked through the entity below.
            var perfil = servicio.NewDto();
            perfil.Empresa.Codigo = "010";
            perfil.Empresa.NombreEmpresa = "Nueva";
            // The store checks below expect ids 1 and 2, which ties the order of these lookups to
            // the ids of the seed rows.
            perfil.Moneda = servicio.GetMonedas()[0];
            var serie = Serie(servicio, "A");
            serie.Impuesto = servicio.GetImpuestosDeSerieComercial()[1];
            perfil.SeriesComerciales = new ObservableCollection<SerieComercialDto> { serie };

            var guardado = servicio.Save(perfil);

            // Reads back from the store rather than the returned DTO, so the checks cover what was
            // persisted.
            var entidad = e.Store.GetById<EmpresaFacturacion>(guardado.Id);
            Assert.Equal("Nueva", e.Store.GetById<Empresa>(entidad.Empresa.Id).NombreEmpresa);
            Assert.Equal(1, entidad.Moneda.Id);
            Assert.Equal(2, Assert.Single(entidad.SeriesComerciales).Impuesto.Id);
        }

        [Fact]
        public void EditaLasSeriesGuardadasAnadeLasNuevasYConservaLasSiNoLlegaLista()
        {
            var e = new Escenario();
            var servicio = Servicio(e);
            var empresa = e.NuevaEmpresa("001");
            var otra = e.NuevaEmpresa("002");
            // Two activities are linked to the company through its fiscal-year record, while the
            // one stored separately below is linked to none.
            var actividades = new List<Actividad> { new Actividad { Codigo = "A1" }, new Actividad { Codigo = "A2" } };
            e.Store.SaveOrUpdate(new EmpresaConEjercicioFiscalYActividad { Empresa = e.Store.GetById<Empresa>(empresa.Id), Actividades = actividades });
            var ajena = new Actividad { Codigo = "B1" };
            e.Store.SaveOrUpdate(ajena);
            var guardado = Guardar(servicio, empresa, "A");

            // The saved series is edited in place, and two new series are added after it: one for
            // the other company and one with no company.
            guardado.SeriesComerciales[0].Serie = "A2";
            guardado.SeriesComerciales[0].EmpresaParaContabilizar = empresa;
            guardado.SeriesComerciales[0].ActividadParaContabilizar = actividades[1].ProjectedAs<ActividadDto>();
            var nueva = Serie(servicio, "B");
            nueva.EmpresaParaContabilizar = otra;
            nueva.ActividadParaContabilizar = ajena.ProjectedAs<ActividadDto>();
            guardado.SeriesComerciales.Add(nueva);
            var sinEmpresa = Serie(servicio, "C");
            sinEmpresa.ActividadParaContabilizar = ajena.ProjectedAs<ActividadDto>();
            guardado.SeriesComerciales.Add(sinEmpresa);
            // The id is kept so the check below can show the edited series keeps its identity
            // instead of being replaced by a new row.
            var serieId = guardado.SeriesComerciales[0].Id;
            servicio.Save(guardado);

            var series = e.Store.GetById<EmpresaFacturacion>(guardado.Id).SeriesComerciales;
            // Series keep the order in which they stood in the DTO.
            Assert.Equal(new[] { "A2", "B", "C" }, series.Select(s => s.Serie));
            Assert.Equal(serieId, series[0].Id);
            // Assert.Same requires the stored series to point at the activity instances already in
            // the store, not at copies built from the DTOs.
            Assert.Same(actividades[1], series[0].ActividadParaContabilizar);
            Assert.Same(ajena, series[1].ActividadParaContabilizar);
            Assert.Equal(otra.Id, series[1].EmpresaParaContabilizar.Id);
            Assert.Same(ajena, series[2].ActividadParaContabilizar);

            var sinLista = servicio.GetById(empresa.Id);
            // A null series list leaves the three stored series untouched instead of removing
            // them.
            sinLista.SeriesComerciales = null;
            servicio.Save(sinLista);
            Assert.Equal(3, e.Store.GetById<EmpresaFacturacion>(guardado.Id).SeriesComerciales.Count);
        }

        [Fact]
        public void ClonaLaEmpresaEnUnPerfilSinGuardar()
        {
            var e = new Escenario();
            var servicio = Servicio(e);
            var empresa = e.NuevaEmpresa("001");
            Guardar(servicio, empresa, "V");

            // Cloning by company id gives an unsaved profile with an unsaved company that keeps
            // the source code "001".
            var clon = servicio.Clone(empresa.Id);

            Assert.True(clon.IsNew);
            Assert.True(clon.Empresa.IsNew);
            Assert.Equal("001", clon.Empresa.Codigo);
            // Cloning stores nothing: the store still holds only the profile saved above.
            Assert.Single(e.Store.GetAll<EmpresaFacturacion>());
        }

        [Fact]
        public void BorrarPideSuPermisoYRechazaUnPerfilDesconocido()
        {
            // The default scenario grants every maestros and ambit permission, yet Delete is
            // refused, so deleting needs a permission outside those lists.
            var sinPermiso = new Escenario();
            var perfil = Guardar(Servicio(sinPermiso), sinPermiso.NuevaEmpresa("001"), "V");
            Assert.Throws<UnauthorizedException>(() => Servicio(sinPermiso).Delete(perfil.Id));

            // Only EliminarEmpresaContabilidad is granted here; saving the profile still succeeds
            // with it, and deleting is allowed.
            var e = new Escenario("EliminarEmpresaContabilidad");
            var servicio = Servicio(e);
            perfil = Guardar(servicio, e.NuevaEmpresa("001"), "V");
            servicio.Delete(perfil.Id);
            Assert.Empty(e.Store.GetAll<EmpresaFacturacion>());
            // Deleting the same id again throws; Assert.Throws matches the exact type, so this
            // must be a plain Exception and not a subtype.
            Assert.Throws<Exception>(() => servicio.Delete(perfil.Id));
        }

        [Fact]
        public void ConsultasDeImpuestosMonedasYEmpresas()
        {
            var e = new Escenario();
            var servicio = Servicio(e);
            e.NuevaEmpresa("001");
            // Two taxes and one currency come from the seed rows, and the master company list
            // holds only the company created here.
            Assert.Equal(2, servicio.GetImpuestosDeSerieComercial().Count);
            Assert.Single(servicio.GetMonedas());
            Assert.Equal("001", Assert.Single(servicio.GetEmpresasMaster()).Codigo);
            Assert.True(servicio.NewSerieComercialDto().IsNew);

            // The single fiscal year is named with the current year.
            var anio = DateTime.Now.Year.ToString();
            Func<bool, bool, ImpuestoDto> impuesto = (iva, igic) => servicio.GetImpuestoSerieComercial(new EmpresaDto
            {
                EjerciciosFiscales = new ObservableCollection<EjercicioFiscalDto> { new EjercicioFiscalDto { Descripcion = anio, TieneIVA = iva, TieneIGIC = igic } }
            });
            // IVA alone gives tax 1 and IGIC alone gives tax 2; both, neither, or a company with
            // no fiscal years give null.
            Assert.Equal(1, impuesto(true, false).Id);
            Assert.Equal(2, impuesto(false, true).Id);
            Assert.Null(impuesto(true, true));
            Assert.Null(impuesto(false, false));
            Assert.Null(servicio.GetImpuestoSerieComercial(new EmpresaDto()));
        }

        [Fact]
        public void ElPerfilSeMuestraPorSuEmpresaYLaValidaConEl()
        {
            var e = new Escenario();
            // ToString is the company code and name joined by " - ", and ToValidate lists the
            // profile and then its company, so the company is validated with it.
            var perfil = Servicio(e).NewDto(e.NuevaEmpresa("001"));
            Assert.Equal("001 - Empresa 001", perfil.ToString());
            Assert.Equal(new object[] { perfil, perfil.Empresa }, perfil.ToValidate);
        }
    }
}
