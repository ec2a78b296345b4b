/*
 * Tests the sales cycle of offer, order, delivery note and invoice through four services built
 * over one Escenario store. The constructor seeds a company whose billing profile holds a default
 * sales series "V" and a purchases series "C", plus a client, an article, a warehouse, IVA at 21,
 * IGIC at 7 and four note types. A second client, series, article and warehouse serve the listing
 * tests. The services form a chain at construction: offers take the order service, orders the
 * delivery-note service, and notes the invoice service, so saving a document that creates the next
 * one goes through that next service, and all four share one stock calculator. xUnit builds a new
 * instance for each test, so each test starts from fresh seed rows.
 */
using System;
using System.Linq;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Application.Exceptions;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Domain.Business;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Facturacion.Application.Dto.Ofertas;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Facturacion.Domain.Entities.Ofertas;
using Ralrolio.Evolution.Facturacion.Domain.Factories.Facturacion;
using Xunit;

namespace Ralrolio.Evolution.Facturacion.Tests
{
    /// <summary>
    /// The sales cycle: offers, orders, delivery notes and invoices, through the first commit's services.
    /// </summary>
    public class VentasTests
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the store and seed rows already
        /// exist when the constructor reads e.
        /// </summary>
        private readonly Escenario e = new Escenario();
        private readonly EmpresaDto empresa;
        private readonly SerieComercialDto serie;
        private readonly ClienteDto cliente;
        private readonly ArticuloDto articulo;
        private readonly AlmacenDto almacen;
        private readonly IVADto iva;
        private readonly IGICDto igic;
        private readonly TipoNotaDto[] tipos;
        private readonly ClienteDto cliente2;
        private readonly SerieComercialDto serieW;
        private readonly ArticuloDto articulo2;
        private readonly AlmacenDto almacen2;
        /// <summary>
        /// January falls before Febrero and March after it, so a filter that starts or ends at
        /// Febrero keeps exactly one of two documents dated with the other two.
        /// </summary>
        private static readonly DateTime Enero = new DateTime(2024, 1, 10);
        private static readonly DateTime Febrero = new DateTime(2024, 2, 1);
        private static readonly DateTime Marzo = new DateTime(2024, 3, 10);
        /// <summary>
        /// These are assigned last in the constructor, because each service needs the one for the
        /// next stage already built.
        /// </summary>
        private readonly FacturaComercialService facturas;
        private readonly AlbaranComercialService albaranes;
        private readonly PedidoComercialService pedidos;
        private readonly OfertaComercialService ofertas;

        public VentasTests()
        {
            empresa = e.NuevaEmpresa("001");
            // Predeterminada marks "V" as the company's default series, which the default-series
            // test expects when the client has no offers.
            var serieEntity = new SerieComercial { Serie = "V", Descripcion = "Ventas", Ventas = true, Predeterminada = true };
            var facturacion = EmpresaFacturacionFactory.CreateEmpresa(e.Store.GetById<Empresa>(empresa.Id));
            facturacion.SeriesComerciales.Add(serieEntity);
            // The purchases series sits in the same profile, but GetSeriesComerciales is expected
            // to return only "V", so series without Ventas are left out.
            facturacion.SeriesComerciales.Add(new SerieComercial { Serie = "C", Compras = true });
            e.Store.SaveOrUpdate(facturacion);
            // The series is projected only after the profile is saved, so the DTO carries the
            // stored id.
            serie = serieEntity.ProjectedAs<SerieComercialDto>();
            cliente = Guardar(new Cliente { Codigo = "C01", Nombre = "Acme" }).ProjectedAs<ClienteDto>();
            // F1 is the first family stored, and the order listing later looks up family id 1
            // expecting this one.
            articulo = Guardar(new Articulo { Codigo = "A1", Descripcion = "Tornillo", Inventariable = true, Empresa = facturacion.Empresa, Familia = Guardar(new Familia { Codigo = "F1" }) }).ProjectedAs<ArticuloDto>();
            almacen = Guardar(new Almacen { Codigo = "AL", Nombre = "Central", Empresa = facturacion.Empresa }).ProjectedAs<AlmacenDto>();
            iva = Guardar(new IVA { Codigo = "G", Porcentaje = 21 }).ProjectedAs<IVADto>();
            igic = Guardar(new IGIC { Codigo = "IG", Porcentaje = 7 }).ProjectedAs<IGICDto>();
            // Note types: O for offers, P for orders, A for orders and delivery notes, F for delivery notes and invoices.
            tipos = new[]
            {
                Guardar(new TipoNota { Codigo = "O", AplicarEnOferta = true }),
                Guardar(new TipoNota { Codigo = "P", AplicarEnPedido = true }),
                Guardar(new TipoNota { Codigo = "A", AplicarEnPedido = true, AplicarEnAlbaran = true }),
                Guardar(new TipoNota { Codigo = "F", AplicarEnAlbaran = true, AplicarEnFactura = true }),
            }.Select(t => t.ProjectedAs<TipoNotaDto>()).ToArray();
            // A second client, series, article (with no family) and warehouse, for the reports.
            cliente2 = Guardar(new Cliente { Codigo = "C02", Nombre = "Bolt" }).ProjectedAs<ClienteDto>();
            // Series W is stored on its own, outside the company's profile, so the company's
            // series list still holds only "V".
            serieW = Guardar(new SerieComercial { Serie = "W", Ventas = true }).ProjectedAs<SerieComercialDto>();
            // A2 has no family, and lines always carry the description "Tornillo" from Linea, so
            // listings show A2 as its id followed by " - Tornillo", not "Tuerca".
            articulo2 = Guardar(new Articulo { Codigo = "A2", Descripcion = "Tuerca", Empresa = facturacion.Empresa }).ProjectedAs<ArticuloDto>();
            almacen2 = Guardar(new Almacen { Codigo = "NO", Nombre = "Norte", Empresa = facturacion.Empresa }).ProjectedAs<AlmacenDto>();
            // One stock calculator is shared, so stock moved through any service shows up in the
            // same warehouse package.
            var stock = new CalculoStockService(e.Store);
            // Built in reverse order of the cycle because each constructor takes the next stage's
            // service.
            facturas = new FacturaComercialService(e.Store, e.Adapter, e.Autorizacion, null, stock);
            albaranes = new AlbaranComercialService(e.Store, e.Adapter, e.Autorizacion, null, stock, facturas);
            pedidos = new PedidoComercialService(e.Store, e.Adapter, e.Autorizacion, null, stock, albaranes);
            ofertas = new OfertaComercialService(e.Store, e.Adapter, e.Autorizacion, null, stock, pedidos);
        }

        /// <summary>
        /// Returns the same instance it stored, so a seed row can be saved and projected or nested
        /// in one expression.
        /// </summary>
        private T Guardar<T>(T entity)
            where T : Ralrolio.Core.Domain.Entities.Base.Entity
        {
            e.Store.SaveOrUpdate(entity);
            return entity;
        }

        /// <summary>
        /// Every document gets one note of each of the four types. Which notes reach a derived
        /// document depends on the type flags: an order keeps P and A, a delivery note A and F, an
        /// invoice only F.
        /// </summary>
        private void Cabecera(CicloOPFDto dto, string codigo)
        {
            dto.Empresa = empresa;
            dto.SerieComercial = serie;
            dto.Cliente = cliente;
            dto.Codigo = codigo;
            foreach (var tipo in tipos)
            {
                dto.Notas.Add(Nota(tipo));
            }
        }

        /// <summary>
        /// The content names the type code, so each note can be traced to its type in the
        /// assertions.
        /// </summary>
        private static NotaDto Nota(TipoNotaDto tipo)
        {
            return new NotaDto { Tipo = tipo, Contenido = "Nota " + tipo.Codigo };
        }

        /// <summary>
        /// A line carries either IVA or IGIC, never both, and its description is always "Tornillo"
        /// whatever the article.
        /// </summary>
        private T Linea<T>(T linea, double cantidad, double precio, bool conIgic = false)
            where T : LineaCicloOPFDto
        {
            linea.Articulo = articulo;
            linea.AlmacenSalida = almacen;
            linea.DescripcionArticulo = "Tornillo";
            linea.Cantidad = cantidad;
            linea.Precio = precio;
            linea.IVA = conIgic ? null : iva;
            linea.IGIC = conIgic ? igic : null;
            foreach (var tipo in tipos)
            {
                linea.Notas.Add(Nota(tipo));
            }
            return linea;
        }

        /// <summary>
        /// Two lines: 2 × 50 at IVA 21 and 1 × 100 at IGIC 7, giving the 228 total checked by
        /// PieDe228. NuevoPedido and NuevaFactura build the same pair.
        /// </summary>
        private OfertaComercialDto NuevaOferta(string codigo = "1")
        {
            var oferta = ofertas.NewDto();
            Cabecera(oferta, codigo);
            oferta.Lineas.Add(Linea(ofertas.NewLineaOferta(), 2, 50));
            oferta.Lineas.Add(Linea(ofertas.NewLineaOferta(), 1, 100, true));
            return oferta;
        }

        private PedidoComercialDto NuevoPedido(string codigo = "1")
        {
            var pedido = pedidos.NewDto();
            Cabecera(pedido, codigo);
            pedido.Lineas.Add(Linea(pedidos.NewLineaPedido(), 2, 50));
            pedido.Lineas.Add(Linea(pedidos.NewLineaPedido(), 1, 100, true));
            return pedido;
        }

        /// <summary>
        /// One IVA line at 50 each; with the default quantity 2 this gives 100 + 21 = 121.
        /// </summary>
        private AlbaranComercialDto NuevoAlbaran(string codigo = "1", double cantidad = 2)
        {
            var albaran = albaranes.NewDto();
            Cabecera(albaran, codigo);
            albaran.Lineas.Add(Linea(albaranes.NewLineaAlbaran(), cantidad, 50));
            return albaran;
        }

        private FacturaComercialDto NuevaFactura(string codigo = "1")
        {
            var factura = facturas.NewDto();
            Cabecera(factura, codigo);
            factura.Lineas.Add(Linea(facturas.NewLineaFactura(), 2, 50));
            factura.Lineas.Add(Linea(facturas.NewLineaFactura(), 1, 100, true));
            return factura;
        }

        /// <summary>
        /// Rows come sorted by rate: the IGIC base 100 at 7 gives 7, the IVA base 100 at 21 gives
        /// 21, and the total is 100 + 100 + 7 + 21 = 228.
        /// </summary>
        private static void PieDe228(PieCicloOPFDto pie)
        {
            Assert.Equal(new[] { (7.0, 100.0, 7.0), (21.0, 100.0, 21.0) }, pie.PieImporte.Select(i => (i.Porcentaje, i.BaseImponible, i.Cuota)));
            Assert.Empty(pie.PieRetencion);
            Assert.Equal(228, pie.TotalPie);
        }

        /// <summary>
        /// A cloned line must be new yet keep the quantity, price, article, warehouse and tax of
        /// the first line, with all four notes in the order O, P, A, F.
        /// </summary>
        private void ClonDeLinea(LineaCicloOPFDto linea)
        {
            Assert.Equal((true, 2.0, 50.0, articulo.Id, almacen.Id, iva.Id), (linea.IsNew, linea.Cantidad, linea.Precio, linea.Articulo.Id, linea.AlmacenSalida.Id, linea.IVA.Id));
            Assert.Equal(new[] { "O", "P", "A", "F" }, linea.Notas.Select(n => n.Tipo.Codigo));
        }

        /// <summary>
        /// Single throws unless the main warehouse holds exactly one article package. Its quantity
        /// goes negative because the tests never receive stock.
        /// </summary>
        private double Stock()
        {
            return e.Store.GetById<Almacen>(almacen.Id).PaquetesArticulos.Single().Cantidad;
        }

        // The validators refuse a line with no article, so the line loses it in the store, as a row the
        // database holds from elsewhere would have none.
        private void SinArticulo<T>(LineaCicloOPFDto linea) where T : LineaCicloOPF
        {
            // The change goes straight onto the stored entity found by the saved line's Id, after
            // the save, so no validator sees it.
            e.Store.GetById<T>(linea.Id).Articulo = null;
        }

        /// <summary>
        /// Moves a document to the second client, series W and code "2", and its given line to A2
        /// in warehouse Norte with no tax, so every listing filter can tell the two documents
        /// apart.
        /// </summary>
        private void Segundo(CicloOPFDto dto, LineaCicloOPFDto linea)
        {
            dto.Cliente = cliente2;
            dto.SerieComercial = serieW;
            dto.Codigo = "2";
            linea.Articulo = articulo2;
            linea.AlmacenSalida = almacen2;
            linea.IVA = null;
        }

        [Fact]
        public void UnaOfertaSeGuardaConSuPieSuRevisionYSeClona()
        {
            var nueva = ofertas.NewDto();
            // A new offer starts in state 1.
            Assert.Equal(1, nueva.Estado.Id);
            var oferta = NuevaOferta();
            // With GenerarRevision set, saving stores a revision copy with the same code and both
            // lines.
            oferta.GenerarRevision = true;

            oferta = ofertas.Save(oferta);

            PieDe228(oferta.Pie);
            Assert.Equal(4, oferta.Notas.Count);
            // Each line's Importe is quantity × price: 2 × 50 and 1 × 100 both give 100.
            Assert.Equal(new[] { 100.0, 100.0 }, oferta.Lineas.Select(l => l.Importe));
            Assert.All(oferta.Lineas, l => Assert.Equal(4, l.Notas.Count));
            var revision = e.Store.GetById<OfertaComercial>(oferta.Id).Revisiones.Single();
            Assert.Equal(("1", 2), (revision.Codigo, revision.Lineas.Count));
            // The clone keeps the code, company, lines and notes, but it and all its lines are
            // unsaved.
            var clon = ofertas.Clone(oferta.Id);
            Assert.True(clon.IsNew);
            Assert.Equal(("1", empresa.Id, 2, 4), (clon.Codigo, clon.Empresa.Id, clon.Lineas.Count, clon.Notas.Count));
            Assert.All(clon.Lineas, l => Assert.True(l.IsNew));
            // The revision has no company, so only the offer itself is the company's.
            Assert.Equal("1", ofertas.GetAllOfertasComercialesByEmpresa(empresa).Single().Codigo);
        }

        [Fact]
        public void UnaOfertaEditadaCambiaSusLineasYSuPie()
        {
            var oferta = ofertas.Save(NuevaOferta());
            // The footer id is kept to show the save updates the same footer instead of making
            // another.
            var pieId = oferta.Pie.Id;
            // Dropping the IGIC line and doubling the first line gives an IVA base of 200; the
            // added 1 × 10 line, at index 1 after the removal, then loses its IVA.
            oferta.Lineas.RemoveAt(1);
            oferta.Lineas[0].Cantidad = 4;
            oferta.Lineas.Add(Linea(ofertas.NewLineaOferta(), 1, 10));
            oferta.Lineas[1].IVA = null;

            oferta = ofertas.Save(oferta);

            Assert.Equal(2, e.Store.GetById<OfertaComercial>(oferta.Id).Lineas.Count);
            // The removed line is deleted from the store, so only two LineaOferta rows remain.
            Assert.Equal(2, e.Store.GetAll<LineaOferta>().Count());
            // A line with neither IVA nor IGIC is taxed at 0.
            Assert.Equal(new[] { (0.0, 10.0, 0.0), (21.0, 200.0, 42.0) }, oferta.Pie.PieImporte.Select(i => (i.Porcentaje, i.BaseImponible, i.Cuota)));
            // 10 untaxed + 200 + 42 of IVA = 252, on the same footer.
            Assert.Equal((pieId, 252.0), (oferta.Pie.Id, oferta.Pie.TotalPie));
        }

        [Fact]
        public void LaOfertaRespondeSusConsultas()
        {
            // Gives the company's profile the currency USD, which GetMonedaPorDefecto must return;
            // a company without a profile falls back to EUR.
            var facturacion = e.Store.GetAll<EmpresaFacturacion>().Single();
            facturacion.Moneda = new Moneda { Codigo = "USD" };
            Guardar(facturacion);
            var otra = e.NuevaEmpresa("002");
            // With no offers, the next code is 1.
            Assert.Equal(1, ofertas.GetNextCodigo(empresa, serie));
            foreach (var codigo in new[] { "7", "12", "A3" })
            {
                ofertas.Save(NuevaOferta(codigo));
            }

            // The highest numeric code is 12, so the next is 13; the non-numeric "A3" does not
            // raise it.
            Assert.Equal(13, ofertas.GetNextCodigo(empresa, serie));
            Assert.Equal("USD", ofertas.GetMonedaPorDefecto(empresa).Codigo);
            Assert.Equal("EUR", ofertas.GetMonedaPorDefecto(otra).Codigo);
            // Only type O applies to offers, so it alone is offered as a note type.
            Assert.Equal("O", ofertas.GetTiposNota().Single().Codigo);
            Assert.Equal("V", ofertas.GetSeriesComerciales(empresa).Single().Serie);
            Assert.Empty(ofertas.GetSeriesComerciales(otra));
            Assert.Equal(1, ofertas.GetEstados().Single().Id);
            var pedido = ofertas.NewPedido(empresa);
            Assert.Equal((true, empresa.Id), (pedido.IsNew, pedido.Empresa.Id));
            var oferta = NuevaOferta();
            oferta.Lineas.Add(Linea(ofertas.NewLineaOferta(), 1, 10));
            // A tax given by its id alone is taken at its stored rate.
            oferta.Lineas[2].IVA = new IVADto { Id = iva.Id };
            // The third line's IVA is given by id only and is taken at 21. The IVA base 110 gives
            // 23.1 and IGIC adds 7, so 100 + 100 + 10 + 23.1 + 7 = 240.1, computed without saving.
            Assert.Equal(240.1, ofertas.CalculatePie(oferta).TotalPie);
        }

        [Fact]
        public void LaSeriePorDefectoEsLaDeLaUltimaOfertaDelClienteLaPredeterminadaOLaUltimaDeLaEmpresa()
        {
            var otra = e.NuevaEmpresa("002");
            var w = Guardar(new SerieComercial { Serie = "W", Ventas = true }).ProjectedAs<SerieComercialDto>();
            // The other company has no series and no offers, so there is no default.
            Assert.Null(ofertas.GetSerieComercialByDefault(cliente, otra));
            Assert.Equal("V", ofertas.GetSerieComercialByDefault(cliente, empresa).Serie);
            // The client's offer is saved under the other company with series W.
            var oferta = NuevaOferta();
            oferta.Empresa = otra;
            oferta.SerieComercial = w;
            ofertas.Save(oferta);

            // The client's last offer decides, even though it belongs to the other company.
            Assert.Equal("W", ofertas.GetSerieComercialByDefault(cliente, empresa).Serie);
            // With no client, the other company's last offer supplies series W.
            Assert.Equal("W", ofertas.GetSerieComercialByDefault(null, otra).Serie);
        }

        [Fact]
        public void UnaOfertaConCrearPedidoDaUnPedido()
        {
            // An order "4" already exists, so the order created from the offer is numbered "5".
            pedidos.Save(NuevoPedido("4"));
            var oferta = NuevaOferta();
            oferta.CrearPedido = true;

            oferta = ofertas.Save(oferta);

            var pedido = pedidos.GetById(e.Store.GetById<OfertaComercial>(oferta.Id).Pedido.Id);
            Assert.Equal(("5", 1, cliente.Id, serie.Id, empresa.Id), (pedido.Codigo, pedido.Estado.Id, pedido.Cliente.Id, pedido.SerieComercial.Id, pedido.Empresa.Id));
            // Only note types for orders, P and A, pass to the order and to each of its lines.
            Assert.Equal(new[] { "P", "A" }, pedido.Notas.Select(n => n.Tipo.Codigo));
            Assert.Equal(new[] { 2.0, 1.0 }, pedido.Lineas.Select(l => l.Cantidad));
            Assert.All(pedido.Lineas, l => Assert.Equal(new[] { "P", "A" }, l.Notas.Select(n => n.Tipo.Codigo)));
            PieDe228(pedido.Pie);
        }

        [Fact]
        public void UnPedidoSeGuardaSeClonaSeListaYSeBorra()
        {
            var nuevo = pedidos.NewDto();
            // A new order starts in state 1 with FechaOferta already filled.
            Assert.Equal((1, true), (nuevo.Estado.Id, nuevo.FechaOferta.HasValue));
            Assert.True(pedidos.NewAlbaran().IsNew);
            var pedido = pedidos.Save(NuevoPedido());
            PieDe228(pedido.Pie);
            Assert.Equal((4, 2), (pedido.Notas.Count, pedido.Lineas.Count));
            var clon = pedidos.Clone(pedido.Id);
            Assert.Equal((true, "1", 2), (clon.IsNew, clon.Codigo, clon.Lineas.Count));
            var fila = pedidos.GetAllPedidosComercialesByEmpresa(empresa).Single();
            Assert.Equal(("C01 - Acme", "V", "1"), (fila.Cliente, fila.SerieComercial, fila.Codigo));
            Assert.Equal("C01 - Acme", pedidos.GetAll().Single().Cliente);
            // The copied line points at the very order line it came from and keeps only the note
            // types for delivery notes, A and F.
            var linea = pedidos.CopyLineaPedidoToAlbaran(pedido.Lineas[0]);
            Assert.Same(pedido.Lineas[0], linea.LineaPedidoAsociada);
            Assert.Equal((2.0, articulo.Id, almacen.Id, iva.Id), (linea.Cantidad, linea.Articulo.Id, linea.AlmacenSalida.Id, linea.IVA.Id));
            Assert.Equal(new[] { "A", "F" }, linea.Notas.Select(n => n.Tipo.Codigo));
            var oferta = NuevaOferta();
            oferta.CrearPedido = true;
            oferta = ofertas.Save(oferta);
            var deOferta = e.Store.GetById<OfertaComercial>(oferta.Id).Pedido.Id;

            // Deleting an order created from an offer clears the offer's link and removes the
            // order.
            pedidos.Delete(deOferta);

            Assert.Null(e.Store.GetById<OfertaComercial>(oferta.Id).Pedido);
            Assert.Null(e.Store.GetById<PedidoComercial>(deOferta));
        }

        [Fact]
        public void UnPedidoConCrearAlbaranDaUnAlbaranServido()
        {
            // A delivery note "8" already exists, so the note created from the order is numbered
            // "9". That note also took its 2 units out of stock first.
            albaranes.Save(NuevoAlbaran("8"));
            var pedido = NuevoPedido();
            pedido.CrearAlbaran = true;

            pedido = pedidos.Save(pedido);

            var entidad = e.Store.GetById<PedidoComercial>(pedido.Id);
            var albaran = albaranes.GetById(entidad.Albaran.Id);
            Assert.Equal(("9", cliente.Id, serie.Id, empresa.Id), (albaran.Codigo, albaran.Cliente.Id, albaran.SerieComercial.Id, albaran.Empresa.Id));
            Assert.Equal(new[] { "A", "F" }, albaran.Notas.Select(n => n.Tipo.Codigo));
            Assert.Equal(new[] { 2.0, 1.0 }, albaran.Lineas.Select(l => l.CantidadEntregada));
            // Each note line is linked to its order line, in the same order.
            Assert.Equal(pedido.Lineas.Select(l => l.Id), albaran.Lineas.Select(l => l.LineaPedidoAsociada.Id));
            // Creating the note marks the order lines as served in full.
            Assert.Equal(new[] { 2.0, 1.0 }, entidad.Lineas.Select(l => l.CantidadServida));
            PieDe228(albaran.Pie);
            // It starts as every delivery note does, and takes its lines out of stock.
            Assert.Equal((1, -5.0), (albaran.Estado.Id, Stock()));
            // Saving the note unchanged leaves stock at -5, because its stored quantities are
            // returned before they are taken again.
            albaranes.Save(albaran);
            Assert.Equal(-5, Stock());
        }

        [Fact]
        public void UnAlbaranSacaElStockDeSusLineasYAlEditarloDevuelveAntesElGuardado()
        {
            var nuevo = albaranes.NewDto();
            // A new delivery note starts in state 1 with its delivery date filled.
            Assert.Equal((1, true), (nuevo.Estado.Id, nuevo.FechaEntregaAlbaran.HasValue));
            var albaran = albaranes.Save(NuevoAlbaran(cantidad: 5));
            Assert.Equal(-5, Stock());
            albaran.Lineas[0].Cantidad = 7;

            albaranes.Save(albaran);

            // -7 rather than -12: the 5 saved before were put back before the 7 were taken.
            Assert.Equal(-7, Stock());
        }

        [Fact]
        public void UnAlbaranConCrearFacturaDaUnaFactura()
        {
            // An invoice "2" already exists, so the invoice created from the note is numbered "3".
            facturas.Save(NuevaFactura("2"));
            var albaran = NuevoAlbaran();
            albaran.CrearFactura = true;

            albaran = albaranes.Save(albaran);

            var factura = facturas.GetById(e.Store.GetById<AlbaranComercial>(albaran.Id).Factura.Id);
            Assert.Equal(("3", 1, cliente.Id, serie.Id, empresa.Id), (factura.Codigo, factura.Estado.Id, factura.Cliente.Id, factura.SerieComercial.Id, factura.Empresa.Id));
            Assert.Equal("F", factura.Notas.Single().Tipo.Codigo);
            Assert.Equal((2.0, "F"), (factura.Lineas.Single().Cantidad, factura.Lineas.Single().Notas.Single().Tipo.Codigo));
            // The single line is 2 × 50 plus 21 of IVA, giving 121.
            Assert.Equal(121, factura.Pie.TotalPie);
        }

        [Fact]
        public void BorrarUnaFacturaDesenganchaSuAlbaran()
        {
            var albaran = NuevoAlbaran();
            albaran.CrearFactura = true;
            albaran = albaranes.Save(albaran);

            facturas.Delete(e.Store.GetById<AlbaranComercial>(albaran.Id).Factura.Id);
            // The delivery note is saved again after the invoice is deleted, before its link is
            // checked.
            albaranes.Save(albaranes.GetById(albaran.Id));

            Assert.Null(e.Store.GetById<AlbaranComercial>(albaran.Id).Factura);
            Assert.Empty(facturas.GetAllFacturasComercialesByEmpresa(empresa));
        }

        [Fact]
        public void AlBorrarUnAlbaranElPedidoRecuperaLoServido()
        {
            var pedido = NuevoPedido();
            pedido.CrearAlbaran = true;
            pedido = pedidos.Save(pedido);
            var albaranId = e.Store.GetById<PedidoComercial>(pedido.Id).Albaran.Id;

            // Deleting the note clears the order's link and sets every line's served quantity back
            // to 0.
            albaranes.Delete(albaranId);

            var entidad = e.Store.GetById<PedidoComercial>(pedido.Id);
            Assert.Null(entidad.Albaran);
            Assert.All(entidad.Lineas, l => Assert.Equal(0, l.CantidadServida));
            Assert.Null(e.Store.GetById<AlbaranComercial>(albaranId));
        }

        [Fact]
        public void UnAlbaranSinPedidoSeClonaSeListaYSeBorra()
        {
            // The invoice made by the note service starts in state 1.
            Assert.Equal(1, albaranes.NewFactura().Estado.Id);
            var albaran = albaranes.Save(NuevoAlbaran());
            var clon = albaranes.Clone(albaran.Id);
            Assert.Equal((true, "1", 1), (clon.IsNew, clon.Codigo, clon.Lineas.Count));
            ClonDeLinea(clon.Lineas[0]);
            Assert.Equal("1", albaranes.GetAllAlbaranesComercialesByEmpresa(empresa).Single().Codigo);
            // Both warehouses of the company are listed, Central first and then Norte.
            Assert.Equal(new[] { "Central", "Norte" }, albaranes.GetAlmacenes(empresa).Select(a => a.Nombre));
            pedidos.Save(NuevoPedido());
            // The client's orders hold only the order saved just before.
            Assert.Equal("1", albaranes.GetPedidosPorCliente(cliente).Single().Codigo);

            albaranes.Delete(albaran.Id);

            Assert.Null(e.Store.GetById<AlbaranComercial>(albaran.Id));
        }

        [Fact]
        public void UnaFacturaEditadaGuardaCadaLineaUnaVez()
        {
            var nueva = facturas.NewDto();
            Assert.Equal((1, true), (nueva.Estado.Id, nueva.FechaOferta.HasValue));
            var factura = facturas.Save(NuevaFactura());
            PieDe228(factura.Pie);

            // Saving the saved invoice again keeps two lines and four notes, and the store still
            // has exactly two LineaFactura rows, so a resave adds no duplicates.
            factura = facturas.Save(factura);

            Assert.Equal((2, 4), (factura.Lineas.Count, factura.Notas.Count));
            Assert.Equal(2, e.Store.GetAll<LineaFactura>().Count());
            var clon = facturas.Clone(factura.Id);
            Assert.Equal((true, "1", 2), (clon.IsNew, clon.Codigo, clon.Lineas.Count));
            ClonDeLinea(clon.Lineas[0]);
            Assert.Equal(1, facturas.GetEstados().Single().Id);
            Assert.Equal("1", facturas.GetAllFacturasComercialesByEmpresa(empresa).Single().Codigo);
            pedidos.Save(NuevoPedido("6"));
            // The invoice service lists the client's orders too, here only order "6".
            Assert.Equal("6", facturas.GetPedidosPorCliente(cliente).Single().Codigo);

            facturas.Delete(factura.Id);

            Assert.Empty(facturas.GetAllFacturasComercialesByEmpresa(empresa));
        }

        [Fact]
        public void ElEfectoSeMuestraComoCodigoYDescripcion()
        {
            var efecto = new EfectoCicloOPF { Codigo = "T", Descripcion = "Transferencia" }.ProjectedAs<EfectoCicloOPFDto>(e.Adapter);

            // ToString joins the code and the description with " - ".
            Assert.Equal("T - Transferencia", efecto.ToString());
        }

        [Fact]
        public void UnDocumentoSinClienteSinSerieOConUnaLineaSinArticuloNoSeGuarda()
        {
            // Each document lacks one required part: the offer a client, the order a series, and
            // the invoice an article on one line.
            var oferta = NuevaOferta();
            oferta.Cliente = null;
            var pedido = NuevoPedido();
            pedido.SerieComercial = null;
            var factura = NuevaFactura();
            factura.Lineas[1].Articulo = null;

            Assert.Throws<ValidationException>(() => ofertas.Save(oferta));
            Assert.Throws<ValidationException>(() => pedidos.Save(pedido));
            Assert.Throws<ValidationException>(() => facturas.Save(factura));

            // Querying the base type CicloOPF shows that none of the three was stored.
            Assert.Empty(e.Store.GetAll<CicloOPF>());
        }

        [Fact]
        public void SinPermisoNoSeGuardaUnaOferta()
        {
            // Only AccesoOfertaComercial is granted, which lets GetAll run but refuses Save.
            var sinPermisos = new OfertaComercialService(e.Store, e.Adapter, new Ralrolio.Stubs.AuthorizationManagerStandIn("AccesoOfertaComercial"), null, null, pedidos);

            Assert.Throws<Ralrolio.Core.Domain.Exceptions.UnauthorizedException>(() => sinPermisos.Save(NuevaOferta()));
            Assert.Empty(sinPermisos.GetAll());
        }
        [Fact]
        public void ElListadoDeOfertasFiltraPorClienteSerieNumeroYFecha()
        {
            // Offer "1" is dated January with client C01 and series V.
            var uno = NuevaOferta();
            uno.FechaOferta = Enero;
            ofertas.Save(uno);
            var dos = NuevaOferta();
            dos.FechaOferta = Marzo;
            Segundo(dos, dos.Lineas[0]);
            // Offer "2" is dated March and moved to the second set; then its second line, still on
            // A1, loses its article in the store.
            SinArticulo<LineaOferta>(ofertas.Save(dos).Lineas[1]);
            // Null filters apply no restriction, and the date range stays open unless a start date
            // is given.
            string[] Listado(ClienteDto c = null, SerieComercialDto s = null, string n = null, DateTime? desde = null) =>
                ofertas.GetListadoOfertasComerciales(empresa, c, s, n, desde ?? DateTime.MinValue, DateTime.MaxValue).Select(o => o.Codigo).ToArray();

            Assert.Equal(new[] { "1", "2" }, Listado());
            Assert.Equal(new[] { "1" }, Listado(c: cliente));
            Assert.Equal(new[] { "2" }, Listado(s: serieW));
            Assert.Equal(new[] { "2" }, Listado(n: "2"));
            Assert.Equal(new[] { "2" }, Listado(desde: Febrero));
            var fila = ofertas.GetListadoOfertasComerciales(empresa, cliente, null, null, DateTime.MinValue, DateTime.MaxValue).Single();
            // The client shows as code and name and the series as its text; a line's article shows
            // as its id and the line's description, and its Importe is 2 × 50.
            Assert.Equal(("C01 - Acme", "V", articulo.Id + " - Tornillo", 100.0), (fila.Cliente, fila.SerieComercial, fila.Lineas[0].Articulo, fila.Lineas[0].Importe));
            // For client C02, the line whose article was removed shows an empty article.
            Assert.Equal("", ofertas.GetListadoOfertasComerciales(empresa, cliente2, null, null, DateTime.MinValue, DateTime.MaxValue).Single().Lineas[1].Articulo);
        }

        [Fact]
        public void ElListadoDePedidosFiltraPorCadaCampoYDaElTotal()
        {
            // The representative is assigned as Representante3, and the representative filter must
            // find it there.
            var representante = Guardar(new RepresentanteComercial { Codigo = "R", Nombre = "Rosa" }).ProjectedAs<RepresentanteComercialDto>();
            var familia = e.Store.GetById<Familia>(1).ProjectedAs<FamiliaDto>();
            var uno = NuevoPedido();
            uno.FechaOferta = uno.FechaExpedicion = Enero;
            uno.Representante3 = representante;
            // Order "1" keeps A1, with family F1, on its first line; its second line loses its
            // article in the store.
            SinArticulo<LineaPedido>(pedidos.Save(uno).Lineas[1]);
            var dos = NuevoPedido();
            dos.FechaOferta = dos.FechaExpedicion = Marzo;
            // Order "2" gets a new state "2" and keeps only its first line, which Segundo moved to
            // A2 with no tax.
            dos.Estado = Guardar(new EstadoPedido { Codigo = "2" }).ProjectedAs<EstadoPedidoDto>();
            Segundo(dos, dos.Lineas[0]);
            dos.Lineas.RemoveAt(1);
            pedidos.Save(dos);
            // The expedicion date is the start of one range, and the pedido date is the end of the
            // last range.
            string[] Listado(ClienteDto c = null, SerieComercialDto s = null, EstadoPedidoDto estado = null, string n = null, ArticuloDto a = null, DateTime? expedicion = null, FamiliaDto f = null, RepresentanteComercialDto r = null, DateTime? pedido = null) =>
                pedidos.GetListadoPedidosComerciales(empresa, c, s, estado, n, a, expedicion ?? DateTime.MinValue, DateTime.MaxValue, f, r, DateTime.MinValue, pedido ?? DateTime.MaxValue).Select(p => p.Codigo).ToArray();

            Assert.Equal(new[] { "1", "2" }, Listado());
            Assert.Equal(new[] { "2" }, Listado(c: cliente2));
            Assert.Equal(new[] { "1" }, Listado(s: serie));
            Assert.Equal(new[] { "2" }, Listado(estado: dos.Estado));
            Assert.Equal(new[] { "1" }, Listado(n: "1"));
            Assert.Equal(new[] { "2" }, Listado(a: articulo2));
            // Only order "1" has an article in family F1, since A2 has no family.
            Assert.Equal(new[] { "1" }, Listado(f: familia));
            Assert.Equal(new[] { "1" }, Listado(r: representante));
            Assert.Equal(new[] { "2" }, Listado(expedicion: Febrero));
            // Order dates up to Febrero keep only the January order.
            Assert.Equal(new[] { "1" }, Listado(pedido: Febrero));
            var fila = pedidos.GetListadoPedidosComerciales(empresa, cliente, null, null, null, null, DateTime.MinValue, DateTime.MaxValue, null, null, DateTime.MinValue, DateTime.MaxValue).Single();
            // The total is still 228 after the article was removed, since the footer was computed
            // when the order was saved.
            Assert.Equal(("C01 - Acme", "V", Enero, 228.0), (fila.Cliente, fila.SerieComercial, fila.FechaPedido.Value, fila.TotalPie));
            // The total is written with two decimals and a comma as separator.
            Assert.Equal("228,00", fila.TotalPieToString);
            Assert.Equal((articulo.Id + " - Tornillo", "Central", 100.0), (fila.Lineas[0].Articulo, fila.Lineas[0].Almacen, fila.Lineas[0].Importe));
            Assert.Equal("", fila.Lineas[1].Articulo);
        }

        [Fact]
        public void ElListadoDeAlbaranesFiltraPorClienteSerieNumeroFechaYArticulo()
        {
            var uno = NuevoAlbaran();
            uno.FechaOferta = Enero;
            // Delivery note "1" loses the article of its only line in the store.
            SinArticulo<LineaAlbaran>(albaranes.Save(uno).Lineas[0]);
            var dos = NuevoAlbaran();
            dos.FechaOferta = Marzo;
            Segundo(dos, dos.Lineas[0]);
            albaranes.Save(dos);
            string[] Listado(ClienteDto c = null, SerieComercialDto s = null, string n = null, DateTime? desde = null) =>
                albaranes.GetListadoAlbaranesComerciales(empresa, c, s, n, desde ?? DateTime.MinValue, DateTime.MaxValue, null).Select(a => a.Codigo).ToArray();

            Assert.Equal(new[] { "1", "2" }, Listado());
            Assert.Equal(new[] { "1" }, Listado(c: cliente));
            Assert.Equal(new[] { "2" }, Listado(s: serieW));
            Assert.Equal(new[] { "2" }, Listado(n: "2"));
            Assert.Equal(new[] { "2" }, Listado(desde: Febrero));
            // A note none of whose lines hold the article is still listed, with no lines.
            var porArticulo = albaranes.GetListadoAlbaranesComerciales(empresa, null, null, null, DateTime.MinValue, DateTime.MaxValue, articulo2);
            Assert.Equal(new[] { 0, 1 }, porArticulo.Select(a => a.Lineas.Count));
            // The article column joins A2's id with the line's description "Tornillo".
            Assert.Equal(("C02 - Bolt", "W", articulo2.Id + " - Tornillo"), (porArticulo[1].Cliente, porArticulo[1].SerieComercial, porArticulo[1].Lineas[0].Articulo));
            // Note "1"'s line has no article, so its article column is empty.
            Assert.Equal("", albaranes.GetListadoAlbaranesComerciales(empresa, cliente, null, null, DateTime.MinValue, DateTime.MaxValue, null).Single().Lineas[0].Articulo);
        }

        [Fact]
        public void ElListadoDeLineasDeAlbaranFiltraPorRangosYDaLoPendiente()
        {
            // Note "1" has 5 units at 10 with 2 delivered, leaving 3 pending and an Importe of 50.
            // Note "2" has 10 units at 30, an Importe of 300, in the second set, and loses its
            // article.
            var uno = NuevoAlbaran(cantidad: 5);
            uno.FechaEntrega = Enero;
            uno.Lineas[0].Precio = 10;
            uno.Lineas[0].CantidadEntregada = 2;
            albaranes.Save(uno);
            var dos = NuevoAlbaran(cantidad: 10);
            dos.FechaEntrega = Marzo;
            dos.Lineas[0].Precio = 30;
            Segundo(dos, dos.Lineas[0]);
            SinArticulo<LineaAlbaran>(albaranes.Save(dos).Lineas[0]);
            string[] Listado(ClienteDto c = null, SerieComercialDto s = null, string desde = null, string hasta = null, ArticuloDto a = null, double importeDesde = 0, int pendienteHasta = 0, DateTime? fechaDesde = null, AlmacenDto al = null) =>
                albaranes.GetListadoLineasAlbaran(empresa, c, s, desde, hasta, a, importeDesde, 0, 0, pendienteHasta, fechaDesde ?? DateTime.MinValue, DateTime.MaxValue, al).Select(l => l.NumeroAlbaran).ToArray();

            Assert.Equal(new[] { "1", "2" }, Listado());
            Assert.Equal(new[] { "1" }, Listado(c: cliente));
            Assert.Equal(new[] { "2" }, Listado(s: serieW));
            // A range from "2" to "2" keeps only note "2".
            Assert.Equal(new[] { "2" }, Listado(desde: "2", hasta: "2"));
            // Filtering by A1 keeps only note "1", because note "2"'s line has no article.
            Assert.Equal(new[] { "1" }, Listado(a: articulo));
            // Only note "2"'s 300 reaches 100.
            Assert.Equal(new[] { "2" }, Listado(importeDesde: 100));
            // Note "1"'s 3 pending units stay under a limit of 5.
            Assert.Equal(new[] { "1" }, Listado(pendienteHasta: 5));
            Assert.Equal(new[] { "2" }, Listado(fechaDesde: Febrero));
            Assert.Equal(new[] { "2" }, Listado(al: almacen2));
            var fila = albaranes.GetListadoLineasAlbaran(empresa, cliente, null, null, null, null, 0, 0, 0, 0, DateTime.MinValue, DateTime.MaxValue, null).Single();
            // This listing names the article by its code, "A1", not its id. Pending is 5 − 2 = 3,
            // IVA shows the rate 21, and the warehouse shows as code and name.
            Assert.Equal(("A1 - Tornillo", 50.0, "2", "3", "21", "AL - Central"), (fila.Articulo, fila.Importe, fila.CantidadEntregada, fila.CantidadPendiente, fila.IVA, fila.AlmacenSalida));
        }

        [Fact]
        public void ElListadoDeFacturasFiltraPorClienteSerieEstadoNumeroYFecha()
        {
            var uno = NuevaFactura();
            uno.FechaEntregaFactura = Enero;
            uno = facturas.Save(uno);
            // After saving, invoice "1" loses its second line's article and its series in the
            // store.
            SinArticulo<LineaFactura>(uno.Lineas[1]);
            e.Store.GetById<FacturaComercial>(uno.Id).SerieComercial = null;
            var dos = NuevaFactura();
            dos.FechaEntregaFactura = Marzo;
            // Invoice "2" gets a new state "2" and moves to the second set.
            dos.Estado = Guardar(new EstadoFactura { Codigo = "2" }).ProjectedAs<EstadoFacturaDto>();
            Segundo(dos, dos.Lineas[0]);
            facturas.Save(dos);
            string[] Listado(ClienteDto c = null, SerieComercialDto s = null, EstadoFacturaDto estado = null, string n = null, DateTime? desde = null) =>
                facturas.GetListadoFacturasComerciales(empresa, c, s, estado, n, desde ?? DateTime.MinValue, DateTime.MaxValue).Select(f => f.Codigo).ToArray();

            Assert.Equal(new[] { "1", "2" }, Listado());
            Assert.Equal(new[] { "1" }, Listado(c: cliente));
            // Filtering by series W keeps only invoice "2", since invoice "1" no longer has a
            // series.
            Assert.Equal(new[] { "2" }, Listado(s: serieW));
            Assert.Equal(new[] { "2" }, Listado(estado: dos.Estado));
            Assert.Equal(new[] { "1" }, Listado(n: "1"));
            Assert.Equal(new[] { "2" }, Listado(desde: Febrero));
            var fila = facturas.GetListadoFacturasComerciales(empresa, cliente2, null, null, null, DateTime.MinValue, DateTime.MaxValue).Single();
            // The line's warehouse shows by name only, here "Norte".
            Assert.Equal(("C02 - Bolt", "W", articulo2.Id + " - Tornillo", "Norte"), (fila.Cliente, fila.SerieComercial, fila.Lineas[0].Articulo, fila.Lineas[0].Almacen));
            var sinSerie = facturas.GetListadoFacturasComerciales(empresa, cliente, null, null, null, DateTime.MinValue, DateTime.MaxValue).Single();
            // The missing series and the missing article both show as empty text, while the first
            // line keeps its article.
            Assert.Equal(("", "", articulo.Id + " - Tornillo"), (sinSerie.SerieComercial, sinSerie.Lineas[1].Articulo, sinSerie.Lineas[0].Articulo));
        }
    }
}
