/*
 * Drives the purchase services and the stock movement service through one shared Escenario, and
 * checks the results both through the services and straight in its store. The constructor chains
 * the services: invoices first, then receipts that hold the invoice service, then orders that hold
 * the receipt service. Saving an order with CrearRecepcionCompra therefore goes on into receipts,
 * and a receipt with CrearFacturaCompra goes on into invoices. A single CalculoStockService books
 * every stock change, and the Stock helper reads it back by summing article packages per
 * warehouse. Documento fills the common header and one line, so each test only sets what differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Application.Exceptions;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Business;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Compras;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas;
using Ralrolio.Evolution.Facturacion.Domain.Factories.Facturacion;
using Xunit;

namespace Ralrolio.Evolution.Facturacion.Tests
{
    /// <summary>
    /// The purchase cycle and the stock movements, through the services, with one company's
    /// masters: a supplier, a purchase series, two warehouses and two articles (one not
    /// inventoriable).
    /// </summary>
    public class ComprasTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// scenario and its own copies of the masters saved below.
        /// </summary>
        private readonly Escenario e = new Escenario();
        private readonly FacturaCompraService facturas;
        private readonly RecepcionCompraService recepciones;
        private readonly PedidoCompraService pedidos;
        private readonly MovimientoStockService movimientos;
        /// <summary>
        /// Only empresa gets warehouses and articles; otraEmpresa exists so tests can check that
        /// lists, codes and links are kept per company.
        /// </summary>
        private readonly EmpresaDto empresa, otraEmpresa;
        private readonly ProveedorDto proveedor;
        private readonly SerieComercialDto serie;
        private readonly AlmacenDto almacenA, almacenB;
        /// <summary>
        /// tornillo is marked Inventariable and servicio is not, and the tests use that difference
        /// to show which lines move stock.
        /// </summary>
        private readonly ArticuloDto tornillo, servicio;

        public ComprasTests()
        {
            // Every service gets this one instance, so stock booked by receipts and by movements
            // lands in the same packages that GetPaqueteArticulos reads.
            var stock = new CalculoStockService(e.Store);
            // The order of construction is forced: recepciones needs facturas and pedidos needs
            // recepciones, so each service must exist before the one that takes it.
            facturas = new FacturaCompraService(e.Store, e.Adapter, e.Autorizacion, null, stock);
            recepciones = new RecepcionCompraService(e.Store, e.Adapter, e.Autorizacion, null, facturas, stock);
            pedidos = new PedidoCompraService(e.Store, e.Adapter, e.Autorizacion, null, recepciones, stock);
            movimientos = new MovimientoStockService(e.Store, e.Adapter, e.Autorizacion, null, stock);
            empresa = e.NuevaEmpresa("001");
            otraEmpresa = e.NuevaEmpresa("002");
            // The supplier carries no company, so documents of both companies can share it.
            proveedor = Guardar<ProveedorDto>(new Proveedor { Codigo = "P1", Nombre = "Ferreteria Norte" });
            // The series has only Compras set and no company; it is linked to empresa only when
            // the queries test adds it to a profile.
            serie = NuevaSerie("C");
            almacenA = NuevoAlmacen("A");
            almacenB = NuevoAlmacen("B");
            tornillo = Guardar<ArticuloDto>(new Articulo { Codigo = "T", Descripcion = "Tornillo", Inventariable = true, Empresa = EmpresaDe(empresa) });
            servicio = Guardar<ArticuloDto>(new Articulo { Codigo = "S", Descripcion = "Servicio", Empresa = EmpresaDe(empresa) });
        }

        /// <summary>
        /// Saves the entity first, so the projected DTO carries the Id that later GetById calls and
        /// EmpresaDe lookups rely on.
        /// </summary>
        private T Guardar<T>(Entity entity)
        {
            e.Store.SaveOrUpdate(entity);
            return entity.ProjectedAs<T>(e.Adapter);
        }

        /// <summary>
        /// Entities must point at the stored Empresa entity, not at its DTO, so this reloads it by
        /// the DTO's Id.
        /// </summary>
        private Empresa EmpresaDe(EmpresaDto dto) => e.Store.GetById<Empresa>(dto.Id);

        private SerieComercialDto NuevaSerie(string codigo) => Guardar<SerieComercialDto>(new SerieComercial { Serie = codigo, Compras = true });

        /// <summary>
        /// Both warehouses belong to empresa, so GetAlmacenes(otraEmpresa) later comes back empty.
        /// </summary>
        private AlmacenDto NuevoAlmacen(string codigo) => Guardar<AlmacenDto>(new Almacen { Codigo = codigo, Nombre = "Almacen " + codigo, Empresa = EmpresaDe(empresa), PaquetesArticulos = new List<PaqueteArticulo>() });

        /// <summary>
        /// Each call adds one line priced at 2.5 to the dto in almacenA, with tornillo unless
        /// another article is given. So a quantity of 4 gives Importe 10, and 3 gives 7.5. The dto
        /// is returned so that callers can chain.
        /// </summary>
        private T Documento<T>(T dto, string codigo, double cantidad, ArticuloDto articulo = null) where T : CicloCompraDto
        {
            dto.Empresa = empresa;
            dto.SerieComercial = serie;
            dto.Proveedor = proveedor;
            dto.Codigo = codigo;
            dto.AlmacenDestino = almacenA;
            dto.Lineas.Add(new LineaCicloCompraDto { Articulo = articulo ?? tornillo, Almacen = almacenA, DescripcionArticulo = "Linea", Cantidad = cantidad, Precio = 2.5 });
            return dto;
        }

        /// <summary>
        /// Adds up the Cantidad of every package of the article in the warehouse; with no package
        /// the sum is 0.
        /// </summary>
        private double Stock(AlmacenDto almacen, ArticuloDto articulo = null)
        {
            return movimientos.GetPaqueteArticulos(almacen).Where(p => p.Articulo.Id == (articulo ?? tornillo).Id).Sum(p => p.Cantidad);
        }

        [Fact]
        public void UnPedidoSeCreaGuardaLeeClonaYBorra()
        {
            // A new order starts in state "1" and is dated today.
            var nuevo = pedidos.NewDto();
            Assert.Equal("1", nuevo.Estado.Codigo);
            Assert.Equal(DateTime.Today, nuevo.FechaPedido.Value.Date);

            // AplicarEnProveedor is set, so this note type counts as one for supplier documents.
            var tipo = Guardar<TipoNotaDto>(new TipoNota { Codigo = "N", Descripcion = "Nota", Empresa = EmpresaDe(empresa), AplicarEnProveedor = true });
            Documento(nuevo, "1", 4).Notas.Add(new NotaDto { Contenido = "Entregar por la tarde", Tipo = tipo });
            var guardado = pedidos.Save(nuevo);
            // Same code "1" but another company: the list by company must still return only the
            // first order.
            var ajeno = Documento(pedidos.NewDto(), "1", 1);
            ajeno.Empresa = otraEmpresa;
            pedidos.Save(ajeno);

            Assert.Equal(new[] { guardado.Id }, pedidos.GetAllPedidosComprassByEmpresa(empresa).Select(p => p.Id));
            var leido = pedidos.GetById(guardado.Id);
            Assert.Equal("Ferreteria Norte", leido.Proveedor.Nombre);
            Assert.Equal(10, leido.Lineas.Single().Importe);
            Assert.Equal("Entregar por la tarde", leido.Notas.Single().Contenido);
            Assert.Equal("N", leido.Notas.Single().Tipo.Codigo);

            // Clone returns an unsaved copy with unsaved lines. The store still holds just the two
            // saved orders, guardado and ajeno.
            var copia = pedidos.Clone(guardado.Id);
            Assert.True(copia.IsNew);
            Assert.Equal(empresa.Id, copia.Empresa.Id);
            Assert.True(copia.Lineas.Single().IsNew);
            Assert.Equal(4, copia.Lineas.Single().Cantidad);
            Assert.Equal(2, e.Store.GetAll<PedidoCompra>().Count());

            // Deleting an order takes its notes and lines with it. The one line left is ajeno's.
            pedidos.Delete(guardado.Id);
            Assert.Null(pedidos.GetById(guardado.Id));
            Assert.Single(e.Store.GetAll<LineaCicloCompra>());
            Assert.Empty(e.Store.GetAll<Nota>());
        }

        [Fact]
        public void EditarUnPedidoCambiaSusLineasEnSuSitio()
        {
            // Editing updates the existing line in place and keeps its Id at index 0, and appends
            // the new one.
            var pedido = pedidos.Save(Documento(pedidos.NewDto(), "1", 4));
            var lineaId = pedido.Lineas.Single().Id;
            pedido.Lineas.Single().Cantidad = 6;
            pedido.Lineas.Add(new LineaCicloCompraDto { Articulo = servicio, Cantidad = 1, Precio = 1 });
            pedidos.Save(pedido);

            var leido = pedidos.GetById(pedido.Id);
            Assert.Equal(new[] { 6.0, 1.0 }, leido.Lineas.Select(l => l.Cantidad));
            Assert.Equal(lineaId, leido.Lineas[0].Id);
            // A line dropped from the DTO is deleted from the store when the order is saved.
            leido.Lineas.RemoveAt(0);
            pedidos.Save(leido);
            Assert.Single(e.Store.GetAll<LineaCicloCompra>());
        }

        [Fact]
        public void GetNextCodigoSigueAlMayorCodigoNumericoDeLaEmpresaYLaSerie()
        {
            // With no orders yet, the next code is 1.
            Assert.Equal(1, pedidos.GetNextCodigo(empresa, serie));
            // "A3" is not numeric and does not count, so the highest code is 12 and the next is
            // 13.
            foreach (var codigo in new[] { "7", "A3", "12" })
            {
                pedidos.Save(Documento(pedidos.NewDto(), codigo, 1));
            }
            // Code 50 in series D and code 60 in otraEmpresa are both ignored when the next code
            // is worked out for empresa and serie.
            var otra = Documento(pedidos.NewDto(), "50", 1);
            otra.SerieComercial = NuevaSerie("D");
            pedidos.Save(otra);
            var ajeno = Documento(pedidos.NewDto(), "60", 1);
            ajeno.Empresa = otraEmpresa;
            pedidos.Save(ajeno);

            Assert.Equal(13, pedidos.GetNextCodigo(empresa, serie));
            // Receipts and invoices keep their own numbering, so both still start at 1.
            Assert.Equal(1, recepciones.GetNextCodigo(empresa, serie));
            Assert.Equal(1, facturas.GetNextCodigo(empresa, serie));
        }

        /// <summary>
        /// Puts four queries into one string, "series | currency | note types | states", so three
        /// services can be compared in one assertion.
        /// </summary>
        private static string Consultas<TDto, TListDto>(ICicloCompraService<TDto, TListDto> servicio, EmpresaDto empresa)
        {
            return string.Join(" | ", string.Join(",", servicio.GetSeriesComerciales(empresa).Select(s => s.Serie)), servicio.GetMonedaPorDefecto(empresa).Codigo,
                string.Join(",", servicio.GetTiposNota(empresa).Select(t => t.Codigo)), string.Join(",", servicio.GetEstados().Select(s => s.Codigo)));
        }

        [Fact]
        public void LasConsultasDeCadaDocumentoLeenElPerfilYLosMaestrosDeLaEmpresa()
        {
            // A local function, so the same three queries can be run again after the profile and
            // note types change.
            string[] Todas() => new[] { Consultas(pedidos, empresa), Consultas(recepciones, empresa), Consultas(facturas, empresa) };
            // Before any profile exists: no series, currency EUR, no note types, and only state
            // "1".
            Assert.All(Todas(), c => Assert.Equal(" | EUR |  | 1", c));

            // The factory builds a billing profile from the company entity; saving it is what
            // gives the queries a currency and series.
            var perfil = EmpresaFacturacionFactory.CreateEmpresa(EmpresaDe(empresa));
            perfil.Moneda = new Moneda { Codigo = "USD", Descripcion = "Dolar" };
            perfil.AddSerieComercial(e.Store.GetById<SerieComercial>(serie.Id));
            // V has only Ventas set, so it must not appear among purchase series.
            perfil.AddSerieComercial(new SerieComercial { Serie = "V", Ventas = true });
            e.Store.SaveOrUpdate(perfil);
            // N2 is not for suppliers and N3 belongs to otraEmpresa, so only N1 is listed for
            // empresa.
            foreach (var (codigo, de, proveedores) in new[] { ("N1", empresa, true), ("N2", empresa, false), ("N3", otraEmpresa, true) })
            {
                e.Store.SaveOrUpdate(new TipoNota { Codigo = codigo, Empresa = EmpresaDe(de), AplicarEnProveedor = proveedores });
            }
            Assert.All(Todas(), c => Assert.Equal("C | USD | N1 | 1", c));
            // otraEmpresa has no profile, so it falls back to EUR with no series, but it sees its
            // own N3.
            Assert.Equal(" | EUR | N3 | 1", Consultas(facturas, otraEmpresa));
        }

        [Fact]
        public void UnPedidoGuardadoConCrearRecepcionCompraHaceSuRecepcionYEntraElStock()
        {
            // Receipt code "4" is saved first, so the receipt the order creates gets 5; its
            // quantity 0 leaves the stock at 0.
            recepciones.Save(Documento(recepciones.NewDto(), "4", 0));
            var pedido = Documento(pedidos.NewDto(), "1", 5);
            pedido.CrearRecepcionCompra = true;
            pedido = pedidos.Save(pedido);

            // The receipt is read off the stored order entity, where the service links it.
            var recepcion = e.Store.GetAll<PedidoCompra>().Single().RecepcionCompra;
            Assert.Equal("5", recepcion.Codigo);
            Assert.Equal("1", recepcion.Estado.Codigo);
            // The receipt date is the moment of saving, not only the day, so it must be under a
            // minute old.
            Assert.True((DateTime.Now - recepcion.FechaRecepcion.Value).TotalMinutes < 1);
            Assert.Equal(empresa.Id, recepcion.Empresa.Id);
            Assert.Equal(proveedor.Id, recepcion.Proveedor.Id);
            Assert.Equal(5, recepcion.Lineas.Single().Cantidad);
            Assert.Equal(5, Stock(almacenA));
            Assert.Equal("5", pedidos.GetCodigoRecepcionAsociada(pedido));

            // Replacing an edited receipt takes its stored lines out before the new one books the order's.
            var editada = recepciones.GetById(recepcion.Id);
            // Raising the line to 7 replaces the booked 5 rather than adding to it.
            editada.Lineas.Single().Cantidad = 7;
            recepciones.Save(editada);
            Assert.Equal(7, Stock(almacenA));
            // Saving the order again with the flag makes a new receipt and deletes the edited one.
            pedido.CrearRecepcionCompra = true;
            pedidos.Save(pedido);
            var otra = e.Store.GetAll<PedidoCompra>().Single().RecepcionCompra;
            Assert.NotSame(recepcion, otra);
            Assert.Equal(2, e.Store.GetAll<RecepcionCompra>().Count());
            Assert.Null(e.Store.GetById<RecepcionCompra>(recepcion.Id));
            // The three lines left are the receipt coded 4's, the order's, and the new receipt's.
            // The stock falls from 7 back to the order's 5.
            Assert.Equal(3, e.Store.GetAll<LineaCicloCompra>().Count());
            Assert.Equal(5, Stock(almacenA));

            // Another company's order with the same code has no receipt of its own.
            var ajeno = Documento(pedidos.NewDto(), "1", 1);
            ajeno.Empresa = otraEmpresa;
            Assert.Null(pedidos.GetCodigoRecepcionAsociada(pedidos.Save(ajeno)));
        }

        [Fact]
        public void UnaRecepcionMeteSusLineasEnElStockYAlEditarlaSacaAntesLoGuardado()
        {
            // A new receipt starts in state "1" and is dated today.
            var nueva = recepciones.NewDto();
            Assert.Equal("1", nueva.Estado.Codigo);
            Assert.Equal(DateTime.Today, nueva.FechaRecepcion.Value.Date);
            var recepcion = recepciones.Save(Documento(nueva, "1", 5));
            Assert.Equal(5, Stock(almacenA));

            // Saving again with 7 gives a stock of 7, not 12, because the stored line is taken out
            // before the new one is booked.
            recepcion.Lineas.Single().Cantidad = 7;
            recepciones.Save(recepcion);
            Assert.Equal(7, Stock(almacenA));

            Assert.Equal(new[] { recepcion.Id }, recepciones.GetAllRecepcionesComprassByEmpresa(empresa).Select(r => r.Id));
            // The clone keeps the edited quantity and the company but is new and unsaved.
            var copia = recepciones.Clone(recepcion.Id);
            Assert.True(copia.IsNew);
            Assert.Equal(empresa.Id, copia.Empresa.Id);
            Assert.Equal(7, copia.Lineas.Single().Cantidad);
        }

        [Fact]
        public void UnArticuloNoInventariableNoMueveStock()
        {
            // A line of an article that is not inventoriable books nothing at all: not even a zero
            // package is made in the warehouse.
            recepciones.Save(Documento(recepciones.NewDto(), "1", 5, servicio));
            Assert.Equal(0, Stock(almacenA, servicio));
            Assert.Empty(movimientos.GetPaqueteArticulos(almacenA));
        }

        [Fact]
        public void UnaRecepcionGuardadaConCrearFacturaCompraHaceSuFacturaYLaRehace()
        {
            // Invoice 1 and receipt 1 come first, so that the receipt below and its invoice both
            // get id 2: the invoice's lines are then told apart from the receipt's by type only.
            facturas.Save(Documento(facturas.NewDto(), "8", 1));
            // This receipt takes id 1 and, with servicio, adds no stock.
            recepciones.Save(Documento(recepciones.NewDto(), "0", 1, servicio));
            var recepcion = Documento(recepciones.NewDto(), "1", 5);
            recepcion.CrearFacturaCompra = true;
            recepcion = recepciones.Save(recepcion);

            var factura = e.Store.GetById<RecepcionCompra>(recepcion.Id).FacturaCompra;
            Assert.Equal((2, 2), (recepcion.Id, factura.Id));
            // The invoice code follows the existing invoice "8" in the same company and series.
            Assert.Equal("9", factura.Codigo);
            Assert.Equal("1", factura.Estado.Codigo);
            Assert.Equal(DateTime.Today, factura.FechaFactura.Value.Date);
            Assert.Equal(empresa.Id, factura.Empresa.Id);
            Assert.Equal(5, factura.Lineas.Single().Cantidad);
            // GetCodigoFacturaAsociada returns the code of the invoice linked to the receipt.
            Assert.Equal("9", recepciones.GetCodigoFacturaAsociada(recepcion));

            // The old invoice goes with its own lines; the receipt keeps its lines and its stock.
            recepcion.CrearFacturaCompra = true;
            recepciones.Save(recepcion);
            var otra = e.Store.GetById<RecepcionCompra>(recepcion.Id).FacturaCompra;
            Assert.NotSame(factura, otra);
            Assert.Null(e.Store.GetById<FacturaCompra>(factura.Id));
            Assert.Equal(5, otra.Lineas.Single().Cantidad);
            Assert.Single(recepciones.GetById(recepcion.Id).Lineas);
            Assert.Single(facturas.GetById(1).Lineas);
            // Four lines: invoice 8's, receipt 0's, receipt 1's and the new invoice's. Invoice
            // lines move no stock, so the stock stays at 5.
            Assert.Equal(4, e.Store.GetAll<LineaCicloCompra>().Count());
            Assert.Equal(5, Stock(almacenA));

            // Another company's receipt with the same code has no invoice of its own.
            var ajena = Documento(recepciones.NewDto(), "1", 1);
            ajena.Empresa = otraEmpresa;
            Assert.Null(recepciones.GetCodigoFacturaAsociada(recepciones.Save(ajena)));
        }

        [Fact]
        public void BorrarUnaRecepcionDesenganchaSuPedido()
        {
            var pedido = Documento(pedidos.NewDto(), "1", 5);
            pedido.CrearRecepcionCompra = true;
            pedido = pedidos.Save(pedido);
            var recepcion = recepciones.GetAllRecepcionesComprassByEmpresa(empresa).Single();

            recepciones.Delete(recepcion.Id);
            Assert.Null(recepciones.GetById(recepcion.Id));
            Assert.Null(pedidos.GetCodigoRecepcionAsociada(pedido));
            Assert.Single(e.Store.GetAll<LineaCicloCompra>());
        }

        [Fact]
        public void UnaFacturaSeCreaGuardaLeeClonaYAlBorrarlaDesenganchaSuRecepcion()
        {
            // A new invoice starts in state "1" and is dated today.
            var nueva = facturas.NewDto();
            Assert.Equal("1", nueva.Estado.Codigo);
            Assert.Equal(DateTime.Today, nueva.FechaFactura.Value.Date);
            var factura = facturas.Save(Documento(nueva, "1", 3));
            // An invoice saved on its own books no stock.
            Assert.Equal(0, Stock(almacenA));
            Assert.Equal(new[] { factura.Id }, facturas.GetAllFacturasComprassByEmpresa(empresa).Select(f => f.Id));
            Assert.Empty(facturas.GetAllFacturasComprassByEmpresa(otraEmpresa));
            // Importe is 3 × 2.5 = 7.5.
            Assert.Equal(7.5, facturas.GetById(factura.Id).Lineas.Single().Importe);
            var copia = facturas.Clone(factura.Id);
            Assert.True(copia.IsNew);
            Assert.Equal(empresa.Id, copia.Empresa.Id);

            var recepcion = Documento(recepciones.NewDto(), "1", 5);
            recepcion.CrearFacturaCompra = true;
            recepcion = recepciones.Save(recepcion);
            var generada = e.Store.GetById<RecepcionCompra>(recepcion.Id).FacturaCompra;
            // The service makes one invoice a receipt; a second receipt is pointed at it in the store.
            var segunda = e.Store.GetById<RecepcionCompra>(recepciones.Save(Documento(recepciones.NewDto(), "2", 1)).Id);
            // segunda is the stored entity, so after the delete it shows whether the service
            // cleared every receipt pointing at the invoice, not only the one that made it.
            segunda.FacturaCompra = generada;
            facturas.Delete(generada.Id);
            Assert.Null(facturas.GetById(generada.Id));
            Assert.Null(recepciones.GetCodigoFacturaAsociada(recepcion));
            Assert.Null(segunda.FacturaCompra);
            // Three lines are left: invoice 1's and the two receipts'. The generated invoice's
            // line went with it.
            Assert.Equal(3, e.Store.GetAll<LineaCicloCompra>().Count());
        }

        [Fact]
        public void LosListadosFiltranPorCadaCriterioYUnaFechaNulaDejaAbiertoElRango()
        {
            // EstadoPedidoCompra and EstadoRecepcionCompra both use code "2", but they are
            // separate types, so each list is filtered by its own state.
            var estado2 = Guardar<EstadoCicloCompraDto>(new EstadoPedidoCompra { Codigo = "2", Descripcion = "Servido" });
            var estadoR2 = Guardar<EstadoCicloCompraDto>(new EstadoRecepcionCompra { Codigo = "2", Descripcion = "Revisada" });
            var proveedor2 = Guardar<ProveedorDto>(new Proveedor { Codigo = "P2", Nombre = "Maderas Sur" });
            var serie2 = NuevaSerie("D");
            var uno = Documento(pedidos.NewDto(), "1", 4);
            uno.FechaPedido = new DateTime(2024, 1, 10);
            uno.FechaRecepcionPrevista = new DateTime(2024, 2, 1);
            var dos = Documento(pedidos.NewDto(), "2", 1, servicio);
            dos.Proveedor = proveedor2;
            dos.SerieComercial = serie2;
            dos.AlmacenDestino = almacenB;
            dos.Estado = estado2;
            dos.FechaPedido = new DateTime(2024, 3, 10);
            dos.FechaRecepcionPrevista = new DateTime(2024, 4, 1);
            pedidos.Save(uno);
            pedidos.Save(dos);
            var r1 = Documento(recepciones.NewDto(), "1", 4);
            r1.FechaRecepcion = new DateTime(2024, 1, 10);
            var r2 = Documento(recepciones.NewDto(), "2", 1, servicio);
            r2.Proveedor = proveedor2;
            r2.SerieComercial = serie2;
            r2.AlmacenDestino = almacenB;
            r2.Estado = estadoR2;
            r2.FechaRecepcion = new DateTime(2024, 3, 10);
            recepciones.Save(r1);
            recepciones.Save(r2);

            // P takes the order filters in the service's order: supplier, series, state,
            // warehouse, article, number, order date from/to (d, h), and expected receipt date
            // from/to (pd, ph). A null value leaves that filter out.
            string P(ProveedorDto p = null, SerieComercialDto s = null, EstadoCicloCompraDto st = null, AlmacenDto a = null, ArticuloDto ar = null,
                string n = null, DateTime? d = null, DateTime? h = null, DateTime? pd = null, DateTime? ph = null)
                => string.Join(",", pedidos.GetListadoPedidosCompras(empresa, p, s, st, a, ar, n, d, h, pd, ph).Select(x => x.Numero));
            // R takes the same filters for receipts, with d and h bounding FechaRecepcion and no
            // expected-date pair.
            string R(ProveedorDto p = null, SerieComercialDto s = null, EstadoCicloCompraDto st = null, AlmacenDto a = null, ArticuloDto ar = null,
                string n = null, DateTime? d = null, DateTime? h = null)
                => string.Join(",", recepciones.GetListadoRecepcionesCompras(empresa, p, s, st, a, ar, n, d, h).Select(x => x.Numero));
            // The cutoff falls between the two documents' dates, 10 January and 10 March, so each
            // bound keeps exactly one of them.
            var corte = new DateTime(2024, 2, 15);

            // With every filter null, both documents are listed, ordered by number.
            Assert.Equal("1,2", P());
            Assert.Equal("2", P(p: proveedor2));
            Assert.Equal("2", P(s: serie2));
            Assert.Equal("2", P(st: estado2));
            Assert.Equal("2", P(a: almacenB));
            Assert.Equal("1", P(ar: tornillo));
            Assert.Equal("2", P(n: "2"));
            // From 15 February keeps only the March order, and up to 15 February keeps only the
            // January one.
            Assert.Equal("2", P(d: corte));
            Assert.Equal("1", P(h: corte));
            // The expected dates are 1 February and 1 April, so 1 March splits them in the same
            // way.
            Assert.Equal("2", P(pd: new DateTime(2024, 3, 1)));
            Assert.Equal("1", P(ph: new DateTime(2024, 3, 1)));
            // Both bounds apply together: 11 January excludes uno and 9 March excludes dos, so the
            // list is empty.
            Assert.Equal("", P(d: new DateTime(2024, 1, 11), h: new DateTime(2024, 3, 9)));

            Assert.Equal("1,2", R());
            Assert.Equal("2", R(p: proveedor2));
            Assert.Equal("2", R(s: serie2));
            Assert.Equal("2", R(st: estadoR2));
            Assert.Equal("2", R(a: almacenB));
            Assert.Equal("1", R(ar: tornillo));
            Assert.Equal("2", R(n: "2"));
            Assert.Equal("2", R(d: corte));
            Assert.Equal("1", R(h: corte));

            var fila = pedidos.GetListadoPedidosCompras(empresa, null, null, null, null, null, "1", null, null, null, null).Single();
            // Rows show supplier and state as "code - name"; uno still has the default state "1",
            // whose description is Pendiente.
            Assert.Equal("P1 - Ferreteria Norte", fila.Proveedor);
            Assert.Equal("1 - Pendiente", fila.Estado);
            Assert.Equal(("C", "Almacen A", new DateTime(2024, 1, 10)), (fila.Serie, fila.Almacen, fila.FechaPedido.Value));
            var linea = fila.Lineas.Single();
            // A line row shows the article as its Id and the line description, and Importe 10 is 4
            // × 2.5.
            Assert.Equal((tornillo.Id + " - Linea", "Almacen A", 4.0, 2.5, 10.0), (linea.Articulo, linea.Almacen, linea.Cantidad, linea.Precio, linea.Importe));
            var filaR = recepciones.GetListadoRecepcionesCompras(empresa, proveedor2, null, null, null, null, null, null, null).Single();
            Assert.Equal(("P2 - Maderas Sur", "2 - Revisada", "D", "Almacen B"), (filaR.Proveedor, filaR.Estado, filaR.Serie, filaR.Almacen));
            Assert.Equal(servicio.Id + " - Linea", filaR.Lineas.Single().Articulo);
            // The foot totals are the line amounts, 10 and 2.5, written with a comma as the
            // decimal mark.
            Assert.Equal(("10,00", "2,50"), (fila.TotalPieToString, filaR.TotalPieToString));

            // Thousands are grouped with a dot and two decimals are always shown: 1234.5 becomes
            // "1.234,50".
            Assert.Equal("1.234,50", new PedidoCompraListadoDto { TotalPie = 1234.5 }.TotalPieToString);
            Assert.Equal("1.234,50", new RecepcionCompraListadoDto { TotalPie = 1234.5 }.TotalPieToString);
        }

        /// <summary>
        /// Takes the next free code of empresa for every call, so each movement saved here gets a
        /// new code. The type is picked by its code and the price is fixed at 3.
        /// </summary>
        private MovimientoStockDto Movimiento(string tipo, double cantidad, AlmacenDto origen = null, AlmacenDto destino = null, ArticuloDto articulo = null)
        {
            var dto = movimientos.NewDto();
            dto.Codigo = movimientos.GetNextCodigo(empresa).ToString();
            dto.Empresa = empresa;
            dto.Tipo = movimientos.GetTiposMovimientoStock().Single(t => t.Codigo == tipo);
            dto.Articulo = articulo ?? tornillo;
            dto.AlmacenOrigen = origen;
            dto.AlmacenDestino = destino;
            dto.Cantidad = cantidad;
            dto.Precio = 3;
            return movimientos.Save(dto);
        }

        [Fact]
        public void LosMovimientosDeStockEntranSalenYTraspasan()
        {
            // A new movement defaults to type "3". The checks below show that "1" books into the
            // destination, "2" takes from the origin and "3" moves stock from origin to
            // destination.
            Assert.Equal("3", movimientos.NewDto().Tipo.Codigo);
            Assert.Equal(new[] { "1", "2", "3" }, movimientos.GetTiposMovimientoStock().Select(t => t.Codigo));

            var entrada = Movimiento("1", 10, destino: almacenA);
            Assert.Equal(10, Stock(almacenA));
            // Editing the entry to 12 replaces the booked 10 rather than adding to it.
            entrada.Cantidad = 12;
            movimientos.Save(entrada);
            Assert.Equal(12, Stock(almacenA));

            var salida = Movimiento("2", 2, origen: almacenA);
            // Exit of 2 takes 12 to 10; editing it to 3 gives 12 − 3 = 9.
            Assert.Equal(10, Stock(almacenA));
            salida.Cantidad = 3;
            movimientos.Save(salida);
            Assert.Equal(9, Stock(almacenA));

            var traspaso = Movimiento("3", 4, almacenA, almacenB);
            // Transfer of 4: A goes from 9 to 5 and B gets 4. Editing it to 1 gives A 8 and B 1.
            Assert.Equal((5.0, 4.0), (Stock(almacenA), Stock(almacenB)));
            traspaso.Cantidad = 1;
            movimientos.Save(traspaso);
            Assert.Equal((8.0, 1.0), (Stock(almacenA), Stock(almacenB)));
            // The package in B takes its price, 3, from the movement.
            Assert.Equal(3, movimientos.GetPaqueteArticulos(almacenB).Single().Precio);

            // The entry of servicio is saved but books no stock.
            Movimiento("1", 10, destino: almacenA, articulo: servicio);
            Assert.Equal(0, Stock(almacenA, servicio));

            // Four movements took codes 1 to 4, so the next is 5; otraEmpresa has none and starts
            // at 1.
            Assert.Equal(5, movimientos.GetNextCodigo(empresa));
            Assert.Equal(1, movimientos.GetNextCodigo(otraEmpresa));
            Assert.Equal(4, movimientos.GetAllMovimientosStockByEmpresa(empresa).Count);
            Assert.Empty(movimientos.GetAllMovimientosStockByEmpresa(otraEmpresa));
            // Unlike the cloned documents, which are compared only on company and lines, the
            // cloned movement keeps the same Codigo as the original, along with its type,
            // destination and edited quantity.
            var copia = movimientos.Clone(traspaso.Id);
            Assert.True(copia.IsNew);
            Assert.Equal((traspaso.Codigo, "3", almacenB.Id, 1.0), (copia.Codigo, copia.Tipo.Codigo, copia.AlmacenDestino.Id, copia.Cantidad));
            // Only the inventoriable article is offered for movements; servicio is left out.
            Assert.Equal(new[] { "T" }, movimientos.GetArticulos(empresa).Select(a => a.Codigo));
            Assert.Equal(new[] { "A", "B" }, movimientos.GetAlmacenes(empresa).Select(a => a.Codigo));
            Assert.Empty(movimientos.GetAlmacenes(otraEmpresa));
        }

        [Fact]
        public void UnDocumentoSinProveedorOUnMovimientoSinCodigoNoSeGuardan()
        {
            // An order without a supplier is rejected and nothing is stored.
            var pedido = Documento(pedidos.NewDto(), "1", 1);
            pedido.Proveedor = null;
            Assert.Throws<ValidationException>(() => pedidos.Save(pedido));
            Assert.Empty(e.Store.GetAll<PedidoCompra>());
            var recepcion = Documento(recepciones.NewDto(), "1", 1);
            // A receipt line without an article is rejected.
            recepcion.Lineas.Single().Articulo = null;
            Assert.Throws<ValidationException>(() => recepciones.Save(recepcion));
            // An empty code makes the invoice invalid.
            var factura = Documento(facturas.NewDto(), "", 1);
            Assert.Throws<ValidationException>(() => facturas.Save(factura));
            // CicloCompra covers all three document kinds, so this shows that none of the rejected
            // saves stored anything.
            Assert.Empty(e.Store.GetAll<CicloCompra>());

            var movimiento = movimientos.NewDto();
            movimiento.Empresa = empresa;
            movimiento.Codigo = "";
            // A movement with an empty code is rejected before anything reaches the store.
            Assert.Throws<ValidationException>(() => movimientos.Save(movimiento));
            Assert.Empty(e.Store.GetAll<MovimientoStock>());
        }
    }
}
