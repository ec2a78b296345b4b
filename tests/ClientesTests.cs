/*
 * Drives the client-area master-data services through their DTOs. Each test builds a fresh
 * Escenario and hands its Store, Adapter and Autorizacion to a service. CicloMaestro is the shared
 * path: it checks validation, saving, listing by company, reading, cloning, counting references
 * and deleting against the store. Rellenar fills DTO fields by name through reflection so that one
 * helper serves every DTO type, and Leer reads them back the same way. ComprobarPermisos signs in
 * with the whole catalogue minus one permission to show which calls each service guards with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Application.Exceptions;
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Core.Domain.Exceptions;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Domain.Entities.Authorization;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Facturacion.Application.Authorization;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Facturacion;
using Xunit;

namespace Ralrolio.Evolution.Facturacion.Tests
{
    public class ClientesTests
    {
        /// <summary>
        /// Runs the shared cycle for seven company-scoped masters whose references are counted on a
        /// ClienteDatos. Each runs in its own Escenario, because the cycle creates companies A and
        /// B and expects to find only its own records under them.
        /// </summary>
        [Fact]
        public void MaestrosQueCuentaClienteDatosSeGuardanListanClonanYBorranPorEmpresa()
        {
            var e = new Escenario();
            var cadenas = new CadenaClienteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            // The lambda ignores the company it receives: NewDto() is called bare, and Rellenar
            // then sets the company if the DTO came without one.
            CicloMaestro<CadenaCliente, Evolution.Application.Dto.Clientes.CadenaClienteDto>(e, cadenas, _ => cadenas.NewDto(),
                cadenas.GetAllCadenaClienteByEmpresa, cadenas.TieneReferenciasAsociadas, x => new ClienteDatos { Cadena = x });

            e = new Escenario();
            var clasificadores = new ClasificadorLibreClienteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<ClasificadorLibreCliente, Evolution.Application.Dto.Clientes.ClasificadorLibreClienteDto>(e, clasificadores, _ => clasificadores.NewDto(),
                clasificadores.GetAllClasificadorLibreClienteByEmpresa, clasificadores.TieneReferenciasAsociadas, x => new ClienteDatos { ClasificadorLibre = x });

            e = new Escenario();
            var departamentos = new DepartamentoService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<Departamento, Evolution.Application.Dto.Clientes.DepartamentoDto>(e, departamentos, _ => departamentos.NewDto(),
                departamentos.GetAllDepartamentoByEmpresa, departamentos.TieneReferenciasAsociadas, x => new ClienteDatos { Departamento = x });

            e = new Escenario();
            var grupos = new GrupoClienteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<GrupoCliente, Evolution.Application.Dto.Clientes.GrupoClienteDto>(e, grupos, _ => grupos.NewDto(),
                grupos.GetAllGrupoClienteByEmpresa, grupos.TieneReferenciasAsociadas, x => new ClienteDatos { Grupo = x });

            e = new Escenario();
            var periodos = new PeriodoFacturacionService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<PeriodoFacturacion, Evolution.Application.Dto.Clientes.PeriodoFacturacionDto>(e, periodos, _ => periodos.NewDto(),
                periodos.GetAllPeriodoFacturacionByEmpresa, periodos.TieneReferenciasAsociadas, x => new ClienteDatos { PeriodoFacturacion = x });

            e = new Escenario();
            var rutas = new RutaClienteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<RutaCliente, Evolution.Application.Dto.Clientes.RutaClienteDto>(e, rutas, _ => rutas.NewDto(),
                rutas.GetAllRutaClienteByEmpresa, rutas.TieneReferenciasAsociadas, x => new ClienteDatos { Ruta = x });

            e = new Escenario();
            var subgrupos = new SubgrupoClienteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<SubgrupoCliente, Evolution.Application.Dto.Clientes.SubgrupoClienteDto>(e, subgrupos, _ => subgrupos.NewDto(),
                subgrupos.GetAllSubgrupoClienteByEmpresa, subgrupos.TieneReferenciasAsociadas, x => new ClienteDatos { Subgrupo = x });
        }

        /// <summary>
        /// Same cycle for masters referenced from a Cliente, a Proveedor and a Nota instead of from
        /// ClienteDatos.
        /// </summary>
        [Fact]
        public void MaestrosQueCuentanClientesProveedoresYNotasSeGuardanListanClonanYBorran()
        {
            var e = new Escenario();
            var tiposCliente = new TipoClienteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<TipoCliente, Evolution.Application.Dto.Clientes.TipoClienteDto>(e, tiposCliente, _ => tiposCliente.NewDto(),
                tiposCliente.GetAllTipoClienteByEmpresa, tiposCliente.TieneReferenciasAsociadas, x => new Cliente { TipoCliente = x });

            e = new Escenario();
            var tiposProveedor = new TipoProveedorService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<TipoProveedor, Evolution.Application.Dto.Clientes.TipoProveedorDto>(e, tiposProveedor, _ => tiposProveedor.NewDto(),
                tiposProveedor.GetAllTipoProveedorByEmpresa, tiposProveedor.TieneReferenciasAsociadas, x => new Proveedor { TipoProveedor = x });

            e = new Escenario();
            var tiposNota = new TipoNotaService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<TipoNota, Evolution.Application.Dto.Clientes.TipoNotaDto>(e, tiposNota, _ => tiposNota.NewDto(),
                tiposNota.GetAllTipoNotaByEmpresa, tiposNota.TieneReferenciasAsociadas, x => new Nota { Tipo = x });
        }

        /// <summary>
        /// Porte has no by-company listing, so porEmpresa is null: the cycle lists through GetAll
        /// and skips company B. The cycle runs twice so that a Cliente using the Porte in
        /// AplicarPortes, and then one using it in AplicarPortes2, must each count as a reference.
        /// </summary>
        [Fact]
        public void PortesSinEmpresaCuentanLosClientesPorCualquieraDeSusDosCampos()
        {
            var e = new Escenario();
            var portes = new PorteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<Porte, Evolution.Application.Dto.Clientes.PorteDto>(e, portes, _ => portes.NewDto(),
                null, portes.TieneReferenciasAsociadas, x => new Cliente { AplicarPortes = x });

            e = new Escenario();
            portes = new PorteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            CicloMaestro<Porte, Evolution.Application.Dto.Clientes.PorteDto>(e, portes, _ => portes.NewDto(),
                null, portes.TieneReferenciasAsociadas, x => new Cliente { AplicarPortes2 = x });
        }

        [Fact]
        public void AgenciasYRepresentantesSoloSeCreanParaUnaEmpresa()
        {
            var e = new Escenario();
            var agencias = new AgenciaTransporteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            // NewDto() with no company must throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => agencias.NewDto());
            // Passing the NewDto method group as nuevo binds the overload that takes an
            // EmpresaDto. With tieneReferencias omitted, the reference step is skipped.
            CicloMaestro<AgenciaTransporte, Evolution.Application.Dto.Clientes.AgenciaTransporteDto>(e, agencias, agencias.NewDto,
                agencias.GetAllAgenciasTransporteByEmpresa);

            e = new Escenario();
            var representantes = new RepresentanteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            Assert.Throws<InvalidOperationException>(() => representantes.NewDto());
            CicloMaestro<RepresentanteComercial, Evolution.Application.Dto.Clientes.RepresentanteComercialDto>(e, representantes, representantes.NewDto,
                representantes.GetAllRepresentanteByEmpresa);
        }

        /// <summary>
        /// AgenciaTransporteDto carries the población as an id and the provincia as a DTO, while
        /// RepresentanteComercialDto carries both as DTOs; each service must resolve them to the
        /// stored entities and drop them when they are null.
        /// </summary>
        [Fact]
        public void AgenciasYRepresentantesTomanPoblacionYProvinciaDelDtoYLasQuitanSinEllas()
        {
            var e = new Escenario();
            var empresa = e.NuevaEmpresa("A");
            var poblacion = new Poblacion { Codigo = "41001", Descripcion = "Sevilla" };
            var provincia = new Provincia { Codigo = "41", Descripcion = "Sevilla" };
            // Saved straight to the store so that they have ids before the DTOs refer to them.
            e.Store.SaveOrUpdate(poblacion);
            e.Store.SaveOrUpdate(provincia);

            var agencias = new AgenciaTransporteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            var agencia = Rellenar(agencias.NewDto(empresa), "AG", empresa);
            agencia.PoblacionId = poblacion.Id;
            agencia.Provincia = provincia.ProjectedAs<ProvinciaDto>(e.Adapter);
            // The returned DTO is kept so that its id drives the reads and the second save.
            agencia = agencias.Save(agencia);
            // Read back through the service, so the id and the provincia code must survive the
            // round trip from entity to DTO.
            Assert.Equal(poblacion.Id, agencias.GetById(agencia.Id).PoblacionId);
            Assert.Equal("41", agencias.GetById(agencia.Id).Provincia.Codigo);
            agencia.PoblacionId = null;
            agencia.Provincia = null;
            agencias.Save(agencia);
            // Checked on the stored entity, not on a DTO, so the cleared links must reach the
            // entity itself.
            Assert.Null(e.Store.GetById<AgenciaTransporte>(agencia.Id).Poblacion);
            Assert.Null(e.Store.GetById<AgenciaTransporte>(agencia.Id).Provincia);

            var representantes = new RepresentanteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            var representante = Rellenar(representantes.NewDto(empresa), "R1", empresa);
            representante.Poblacion = poblacion.ProjectedAs<PoblacionDto>(e.Adapter);
            representante.Provincia = provincia.ProjectedAs<ProvinciaDto>(e.Adapter);
            representante = representantes.Save(representante);
            // Compared by id, so the service must link the stored Poblacion and Provincia rows,
            // not just copy their fields.
            Assert.Equal(poblacion.Id, representantes.GetById(representante.Id).Poblacion.Id);
            Assert.Equal(provincia.Id, representantes.GetById(representante.Id).Provincia.Id);
            representante.Poblacion = null;
            representante.Provincia = null;
            representantes.Save(representante);
            Assert.Null(representantes.GetById(representante.Id).Poblacion);
            Assert.Null(representantes.GetById(representante.Id).Provincia);
        }

        /// <summary>
        /// Two ways to fail: a null Descripcion, and a company DTO whose id 99 matches no stored
        /// company. Neither failed save may leave a GrupoCliente in the store.
        /// </summary>
        [Fact]
        public void SinDescripcionOEmpresaConocidaLaValidacionRechazaElMaestro()
        {
            var e = new Escenario();
            var empresa = e.NuevaEmpresa("A");
            var grupos = new GrupoClienteService(e.Store, e.Adapter, e.Autorizacion, null, e.Store);
            var sinDescripcion = Rellenar(grupos.NewDto(), "G1", empresa);
            sinDescripcion.Descripcion = null;
            Assert.Throws<ValidationException>(() => grupos.Save(sinDescripcion));
            Assert.Throws<ValidationException>(() => grupos.Save(Rellenar(grupos.NewDto(), "G1", new EmpresaDto { Id = 99 })));
            Assert.Empty(e.Store.GetAll<GrupoCliente>());
        }

        /// <summary>
        /// Treats the two permission lists as one catalogue: every permission is under module
        /// Facturacion, the ambit ones are under section Empresas, no name appears twice, and the
        /// masters list matches the class's string constants.
        /// </summary>
        [Fact]
        public void ElCatalogoDaCadaPermisoUnaVezBajoElModuloFacturacion()
        {
            IList<RalrolioPermission> maestros = FacturacionMaestrosPermissions.Permissions;
            IList<RalrolioPermission> ambito = FacturacionAmbitPermissions.Permissions;
            List<RalrolioPermission> todos = maestros.Concat(ambito).ToList();

            Assert.All(todos, p => Assert.Equal("Facturacion", p.Module));
            Assert.All(ambito, p => Assert.Equal("Empresas", p.Section));
            // Counting distinct names against all names makes any repeated name fail, even one
            // shared across the two lists.
            Assert.Equal(todos.Count, todos.Select(p => p.Name).Distinct().Count());
            // Every constant is registered but the two ViaEnvio ones, which the class says it leaves out.
            IEnumerable<string> constantes = typeof(FacturacionMaestrosPermissions).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral).Select(f => (string)f.GetRawConstantValue()).Where(n => !n.EndsWith("ViaEnvio"));
            // Both sides are sorted, so the order of the list does not matter, but a missing,
            // extra or repeated name does.
            Assert.Equal(constantes.OrderBy(n => n), maestros.Select(p => p.Name).OrderBy(n => n));
            // The ambit list must hold exactly one permission, AccesoEmpresas.
            Assert.Equal(new[] { FacturacionAmbitPermissions.AccesoEmpresas }, ambito.Select(p => p.Name));
        }

        /// <summary>
        /// Covers each of the twelve services: for each, the first constant must guard edits and
        /// the second must guard reads.
        /// </summary>
        [Fact]
        public void LosServiciosRechazanAQuienLeFaltaSuPermisoDeLecturaODeEdicion()
        {
            ComprobarPermisos(x => new AgenciaTransporteService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudAgenciaTransporte, FacturacionMaestrosPermissions.AccesoAgenciaTransporte);
            ComprobarPermisos(x => new CadenaClienteService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudCadenaCliente, FacturacionMaestrosPermissions.AccesoCadenaCliente);
            ComprobarPermisos(x => new ClasificadorLibreClienteService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudClasificadorLibreCliente, FacturacionMaestrosPermissions.AccesoClasificadorLibreCliente);
            ComprobarPermisos(x => new DepartamentoService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudDepartamento, FacturacionMaestrosPermissions.AccesoDepartamento);
            ComprobarPermisos(x => new GrupoClienteService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudGrupoCliente, FacturacionMaestrosPermissions.AccesoGrupoCliente);
            ComprobarPermisos(x => new PorteService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudPorte, FacturacionMaestrosPermissions.AccesoPorte);
            ComprobarPermisos(x => new RutaClienteService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudRutaCliente, FacturacionMaestrosPermissions.AccesoRutaCliente);
            ComprobarPermisos(x => new SubgrupoClienteService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudSubgrupoCliente, FacturacionMaestrosPermissions.AccesoSubgrupoCliente);
            ComprobarPermisos(x => new TipoClienteService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudTipoCliente, FacturacionMaestrosPermissions.AccesoTipoCliente);
            ComprobarPermisos(x => new TipoNotaService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudTipoNota, FacturacionMaestrosPermissions.AccesoTipoNota);
            ComprobarPermisos(x => new TipoProveedorService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudTipoProveedor, FacturacionMaestrosPermissions.AccesoTipoProveedor);
            ComprobarPermisos(x => new RepresentanteService(x.Store, x.Adapter, x.Autorizacion, null, x.Store),
                FacturacionMaestrosPermissions.CrudRepresentante, FacturacionMaestrosPermissions.AccesoRepresentante);
        }

        // Job 1 for one service, signed in with the catalogue: an empty Codigo is refused, then two records in two
        // companies are saved, listed by company, read, cloned and deleted; references are counted when the service does.
        private static void CicloMaestro<TEntity, TDto>(Escenario e, IBaseService<TDto> servicio, Func<EmpresaDto, TDto> nuevo,
            Func<EmpresaDto, IList<TDto>> porEmpresa, Func<TDto, bool> tieneReferencias = null, Func<TEntity, Entity> registroQueLoUsa = null)
            where TEntity : Entity
            where TDto : BaseDto
        {
            // Two companies per call; when the master is company-scoped, a record is saved under
            // each, so listing A must not show B's.
            EmpresaDto a = e.NuevaEmpresa("A"), b = e.NuevaEmpresa("B");
            // With no porEmpresa, ids ignores its argument and lists every record through GetAll.
            bool deEmpresa = porEmpresa != null;
            Func<EmpresaDto, IEnumerable<int>> ids = empresa => (deEmpresa ? porEmpresa(empresa) : servicio.GetAll()).Select(d => d.Id);

            // An empty Codigo must throw ValidationException; the next check looks in the store
            // itself, so nothing may have been written before validation refused.
            Assert.Throws<ValidationException>(() => servicio.Save(Rellenar(nuevo(a), "", a)));
            Assert.Empty(e.Store.GetAll<TEntity>());

            TDto guardado = servicio.Save(Rellenar(nuevo(a), "A1", a));
            // deOtra stays null for masters without a company, and it is read only under deEmpresa
            // at the end.
            TDto deOtra = deEmpresa ? servicio.Save(Rellenar(nuevo(b), "B1", b)) : null;
            // Only A1 may appear under A; B1 was saved for B.
            Assert.Equal(new[] { guardado.Id }, ids(a));
            Assert.Equal("A1", Leer(servicio.GetById(guardado.Id), "Codigo"));

            // Clone must store a new record with its own id and the same Codigo.
            TDto clon = servicio.Clone(guardado.Id);
            Assert.NotEqual(guardado.Id, clon.Id);
            Assert.Equal("A1", Leer(servicio.GetById(clon.Id), "Codigo"));
            // Assert.Equal compares in order, so the listing must give the original before the
            // clone.
            Assert.Equal(new[] { guardado.Id, clon.Id }, ids(a));

            if (tieneReferencias != null)
            {
                // A record that uses nothing is stored first, so a positive count cannot come
                // merely from some record existing.
                e.Store.SaveOrUpdate(registroQueLoUsa(null));
                Assert.False(tieneReferencias(guardado));
                // A DTO that has never been saved must count no references.
                Assert.False(tieneReferencias(nuevo(a)));
                // The record points at the entity read back from the store, and afterwards only
                // the original may count as referenced, not its clone.
                e.Store.SaveOrUpdate(registroQueLoUsa(e.Store.GetById<TEntity>(guardado.Id)));
                Assert.True(tieneReferencias(guardado));
                Assert.False(tieneReferencias(clon));
            }

            // Deleting the clone must make GetById return null and leave only the original under
            // A, while B keeps its own record.
            servicio.Delete(clon.Id);
            Assert.Null(servicio.GetById(clon.Id));
            Assert.Equal(new[] { guardado.Id }, ids(a));
            if (deEmpresa)
            {
                Assert.Equal(new[] { deOtra.Id }, ids(b));
            }
        }

        // Sets Codigo, Descripcion or Nombre, and the company unless NewDto(empresa) already gave one.
        private static TDto Rellenar<TDto>(TDto dto, string codigo, EmpresaDto empresa)
        {
            // Every DTO must have a Codigo property; if it is missing, GetProperty returns null
            // and SetValue throws NullReferenceException.
            typeof(TDto).GetProperty("Codigo").SetValue(dto, codigo);
            // Descripcion and Nombre are optional. With codigo "A1" they become "Descripción A1"
            // and "Nombre A1"; with codigo "" Descripcion is still "Descripción ", which is not
            // blank, so only Codigo fails validation.
            typeof(TDto).GetProperty("Descripcion")?.SetValue(dto, "Descripción " + codigo);
            typeof(TDto).GetProperty("Nombre")?.SetValue(dto, "Nombre " + codigo);
            // The lookup uses the static TDto, so a DTO type without an Empresa property is left
            // without a company.
            PropertyInfo propiedadEmpresa = typeof(TDto).GetProperty("Empresa");
            // A company already set, as by NewDto(empresa), is kept and the argument is ignored.
            if (propiedadEmpresa != null && propiedadEmpresa.GetValue(dto) == null)
            {
                propiedadEmpresa.SetValue(dto, empresa);
            }
            return dto;
        }

        /// <summary>
        /// Reads through the runtime type and throws NullReferenceException when dto is null or has
        /// no such property.
        /// </summary>
        private static object Leer(object dto, string propiedad)
        {
            return dto.GetType().GetProperty(propiedad).GetValue(dto);
        }

        /// <summary>
        /// Builds the service twice, each time signed in with the full catalogue minus one
        /// permission. The new() constraint lets Save send an empty DTO, so the permission check
        /// must come before validation, or a ValidationException would fail the assertion.
        /// </summary>
        private static void ComprobarPermisos<TDto>(Func<Escenario, IBaseService<TDto>> crear, string crud, string lectura)
            where TDto : BaseDto, new()
        {
            string[] catalogo = FacturacionMaestrosPermissions.Permissions.Concat(FacturacionAmbitPermissions.Permissions).Select(p => p.Name).ToArray();

            IBaseService<TDto> sinLectura = crear(new Escenario(catalogo.Where(p => p != lectura).ToArray()));
            // ViolatedPermission must name the very permission that was removed, not merely report
            // some refusal.
            Assert.Equal(lectura, Assert.Throws<UnauthorizedException>(() => sinLectura.GetAll()).ViolatedPermission);
            Assert.Equal(lectura, Assert.Throws<UnauthorizedException>(() => sinLectura.GetById(1)).ViolatedPermission);
            // Delete is not guarded by the read permission, so with only that one missing it must
            // return without throwing.
            sinLectura.Delete(1);

            IBaseService<TDto> sinEdicion = crear(new Escenario(catalogo.Where(p => p != crud).ToArray()));
            Assert.Equal(crud, Assert.Throws<UnauthorizedException>(() => sinEdicion.Save(new TDto())).ViolatedPermission);
            // Delete must name the edit permission even though id 1 need not exist, so the check
            // comes before any lookup.
            Assert.Equal(crud, Assert.Throws<UnauthorizedException>(() => sinEdicion.Delete(1)).ViolatedPermission);
            // Reading still works without the edit permission and, since the Save was refused,
            // gives an empty list.
            Assert.Empty(sinEdicion.GetAll());
        }
    }
}
