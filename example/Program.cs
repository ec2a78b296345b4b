/*
 * Runs one company through the billing module from start to finish. It stores the company, adds
 * client groups, a route and a representative through their services and prints each list, then
 * gives the company a currency and a default sales series. It then places a purchase order whose
 * receipt stocks a warehouse, and carries a sales offer through order, delivery note and invoice.
 * Every service shares the one in-memory store and adapter, so each step reads what earlier steps
 * saved. The order of steps matters: the sales line ships from the warehouse the purchase order
 * targets, and each later document is fetched with Single(), which throws unless exactly one
 * exists for the company.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Services.Implementation.Maestros;
using Ralrolio.Evolution.Domain.Business;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Empresas;
using Ralrolio.Evolution.Facturacion.Application.Authorization;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Compras;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Facturacion;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas;
using Ralrolio.Evolution.Facturacion.Domain;
using Ralrolio.Stubs;

// The caller's part: a new store with the rows every database starts with, a signed-in role
// holding the module's permissions, and the services made by hand.
var store = new InMemoryRepositoryFactory();
// Runs before any service is built, so lookups read a populated store; the later [0] indexes into
// taxes and currencies need at least one entry each.
DatosIniciales.Cargar(store);
var autorizacion = new AuthorizationManagerStandIn(FacturacionMaestrosPermissions.Permissions);
var adapter = new MapsterTypeAdapter();

// The company is stored as an entity and only then projected. Services below receive this
// EmpresaDto, while entities stored directly, such as Almacen and Articulo, reference
// empresaEntity itself.
var empresaEntity = EmpresaFactory.CreateEmpresa();
empresaEntity.Codigo = "001";
empresaEntity.NombreEmpresa = "Distribuciones del Sur";
store.SaveOrUpdate(empresaEntity);
var empresa = empresaEntity.ProjectedAs<EmpresaDto>(adapter);
Console.WriteLine("Empresa {0} - {1}", empresa.Codigo, empresa.NombreEmpresa);

var grupos = new GrupoClienteService(store, adapter, autorizacion, null, store);
// Each pass asks the service for a fresh dto and saves it, so two groups end up stored under the
// same company.
foreach (var (codigo, descripcion) in new[] { ("MAY", "Mayoristas"), ("MIN", "Minoristas") })
{
    var grupo = grupos.NewDto();
    grupo.Codigo = codigo;
    grupo.Descripcion = descripcion;
    grupo.Empresa = empresa;
    grupos.Save(grupo);
}
var rutas = new RutaClienteService(store, adapter, autorizacion, null, store);
var ruta = rutas.NewDto();
ruta.Codigo = "R1";
ruta.Descripcion = "Ruta costa";
ruta.Empresa = empresa;
rutas.Save(ruta);

// Reads back only this company's groups, projected to dtos by the service.
foreach (var grupo in grupos.GetAllGrupoClienteByEmpresa(empresa))
{
    Console.WriteLine("Grupo de clientes {0}: {1} - {2}", grupo.Id, grupo.Codigo, grupo.Descripcion);
}
foreach (var r in rutas.GetAllRutaClienteByEmpresa(empresa))
{
    Console.WriteLine("Ruta {0}: {1} - {2}", r.Id, r.Codigo, r.Descripcion);
}

var representantes = new RepresentanteService(store, adapter, autorizacion, null, store);
// This NewDto overload takes the company as an argument and Empresa is not assigned afterwards;
// the listing below reads r.Empresa.Codigo, which throws if Empresa comes back null.
var representante = representantes.NewDto(empresa);
representante.Codigo = "REP1";
representante.Nombre = "Ana Ruiz";
representantes.Save(representante);
foreach (var r in representantes.GetAllRepresentanteByEmpresa(empresa))
{
    Console.WriteLine("Representante {0}: {1} - {2} (empresa {3})", r.Id, r.Codigo, r.Nombre, r.Empresa.Codigo);
}

// The company's billing settings: its currency and one sales series.
var facturacion = new EmpresaFacturacionService(store, adapter, autorizacion, null, new EmpresaService(store, adapter, autorizacion, null), store);
// Starts the billing profile from the company; the series collection is then replaced wholesale,
// so it holds exactly the one sales series.
var perfil = facturacion.NewDto(empresa);
var serieVentas = facturacion.NewSerieComercialDto();
serieVentas.Serie = "V";
serieVentas.Ventas = true;
serieVentas.Predeterminada = true;
// Takes the first tax the service offers; this throws if it offers none.
serieVentas.Impuesto = facturacion.GetImpuestosDeSerieComercial()[0];
perfil.SeriesComerciales = new ObservableCollection<SerieComercialDto> { serieVentas };
perfil.Moneda = facturacion.GetMonedas()[0];
facturacion.Save(perfil);
// Each row is a summary, so GetById fetches the full profile to read Moneda and SeriesComerciales;
// SeriesComerciales[0] throws for a company with no series.
foreach (var fila in facturacion.GetEmpresas())
{
    var guardado = facturacion.GetById(fila.Id);
    Console.WriteLine("Facturación de {0} ({1}): moneda {2}, serie {3}", guardado, fila.TieneDatosFacturacion ? "con datos" : "sin datos",
        guardado.Moneda.Codigo, guardado.SeriesComerciales[0].Serie);
}

// A purchase order saved with its goods receipt created: the receipt books the order's lines
// into the warehouse's stock.
var proveedor = new Proveedor { Codigo = "P01", Nombre = "Ferreteria Norte" };
// Supplier, series, warehouse and article go straight into the store with SaveOrUpdate, so no
// service permission check or validation runs on them.
var serieCompras = new SerieComercial { Serie = "C", Descripcion = "Compras", Compras = true };
var almacen = new Almacen { Codigo = "CEN", Nombre = "Central", Empresa = empresaEntity, PaquetesArticulos = new List<PaqueteArticulo>() };
var tornillo = new Articulo { Codigo = "TOR", Descripcion = "Tornillo 4mm", Inventariable = true, Empresa = empresaEntity };
store.SaveOrUpdate(proveedor);
store.SaveOrUpdate(serieCompras);
store.SaveOrUpdate(almacen);
store.SaveOrUpdate(tornillo);

// One stock service instance is handed to receipts, invoices, purchase orders and movements, so
// they all share it.
var stock = new CalculoStockService(store);
// Built bottom-up because each constructor takes the next service in the chain: invoice service
// into receipt service, receipt service into order service.
var recepciones = new RecepcionCompraService(store, adapter, autorizacion, null, new FacturaCompraService(store, adapter, autorizacion, null, stock), stock);
var pedidos = new PedidoCompraService(store, adapter, autorizacion, null, recepciones, stock);
var pedido = pedidos.NewDto();
pedido.Empresa = empresa;
pedido.SerieComercial = serieCompras.ProjectedAs<SerieComercialDto>(adapter);
// The number depends on the company and series just set, so both must be assigned before this
// call; it is stored as text.
pedido.Codigo = pedidos.GetNextCodigo(empresa, pedido.SerieComercial).ToString();
pedido.Proveedor = proveedor.ProjectedAs<ProveedorDto>(adapter);
pedido.AlmacenDestino = almacen.ProjectedAs<AlmacenDto>(adapter);
pedido.Lineas.Add(new LineaCicloCompraDto { Articulo = tornillo.ProjectedAs<ArticuloDto>(adapter), Almacen = pedido.AlmacenDestino, DescripcionArticulo = tornillo.Descripcion, Cantidad = 500, Precio = 0.04 });
pedido.CrearRecepcionCompra = true;
// Keeps the dto Save returns rather than the one sent in; the receipt lookup below uses it.
pedido = pedidos.Save(pedido);
Console.WriteLine("Pedido de compra {0} a {1}: recepcion {2}", pedido.Codigo, pedido.Proveedor.Nombre, pedidos.GetCodigoRecepcionAsociada(pedido));

// Shares the stock service above, so it lists what the purchase receipt booked into the
// destination warehouse.
var movimientos = new MovimientoStockService(store, adapter, autorizacion, null, stock);
foreach (var paquete in movimientos.GetPaqueteArticulos(pedido.AlmacenDestino))
{
    Console.WriteLine("Stock en {0}: {1} - {2}, {3} unidades a {4}", almacen.Nombre, paquete.Articulo.Codigo, paquete.Articulo.Descripcion, paquete.Cantidad, paquete.Precio);
}

// Sales: an offer turned into an order, the order into a delivery note, the note into an invoice,
// then the orders report with its totals.
var cliente = new Cliente { Codigo = "C01", Nombre = "Ferreteria Acme" };
var iva = new IVA { Codigo = "G", Descripcion = "General", Porcentaje = 21 };
store.SaveOrUpdate(cliente);
store.SaveOrUpdate(iva);
// Built from the last document to the first: each service receives the one that creates the next
// document, offer to order to delivery note to invoice.
var facturas = new FacturaComercialService(store, adapter, autorizacion, null, stock);
var albaranes = new AlbaranComercialService(store, adapter, autorizacion, null, stock, facturas);
var pedidosVenta = new PedidoComercialService(store, adapter, autorizacion, null, stock, albaranes);
var ofertas = new OfertaComercialService(store, adapter, autorizacion, null, stock, pedidosVenta);

var oferta = ofertas.NewDto();
oferta.Empresa = empresa;
oferta.Cliente = cliente.ProjectedAs<ClienteDto>(adapter);
oferta.SerieComercial = ofertas.GetSerieComercialByDefault(oferta.Cliente, empresa);
// Numbered within the series the service picked as this client's default, so that series must be
// chosen before GetNextCodigo.
oferta.Codigo = ofertas.GetNextCodigo(empresa, oferta.SerieComercial).ToString();
oferta.FechaOferta = DateTime.Today;
var lineaOferta = ofertas.NewLineaOferta();
lineaOferta.Articulo = tornillo.ProjectedAs<ArticuloDto>(adapter);
// The sale ships from the warehouse the purchase receipt stocked; this line asks for 100 of the
// 500 ordered.
lineaOferta.AlmacenSalida = pedido.AlmacenDestino;
lineaOferta.DescripcionArticulo = tornillo.Descripcion;
lineaOferta.Cantidad = 100;
lineaOferta.Precio = 0.1;
lineaOferta.IVA = iva.ProjectedAs<IVADto>(adapter);
oferta.Lineas.Add(lineaOferta);
// Makes Save also create a sales order, the only one for this company, which the next step fetches
// with Single().
oferta.CrearPedido = true;
oferta = ofertas.Save(oferta);
Console.WriteLine("Oferta {0}: total {1}", oferta.Codigo, oferta.Pie.TotalPie);

// The list row supplies only the Id; GetById returns the full dto needed to set CrearAlbaran and
// save it back.
var pedidoVenta = pedidosVenta.GetById(pedidosVenta.GetAllPedidosComercialesByEmpresa(empresa).Single().Id);
pedidoVenta.CrearAlbaran = true;
pedidoVenta = pedidosVenta.Save(pedidoVenta);
var albaran = albaranes.GetById(albaranes.GetAllAlbaranesComercialesByEmpresa(empresa).Single().Id);
albaran.CrearFactura = true;
albaranes.Save(albaran);
var factura = facturas.GetById(facturas.GetAllFacturasComercialesByEmpresa(empresa).Single().Id);
Console.WriteLine("Pedido {0}, albaran {1}, factura {2}", pedidoVenta.Codigo, albaran.Codigo, factura.Codigo);

// Only the company is given; every other argument is null or spans the full DateTime range.
foreach (var fila in pedidosVenta.GetListadoPedidosComerciales(empresa, null, null, null, null, null, DateTime.MinValue, DateTime.MaxValue, null, null, DateTime.MinValue, DateTime.MaxValue))
{
    Console.WriteLine("Pedido {0} de {1}, serie {2}: total {3}", fila.Codigo, fila.Cliente, fila.SerieComercial, fila.TotalPieToString);
    foreach (var linea in fila.Lineas)
    {
        Console.WriteLine("  {0}: {1} x {2} = {3}", linea.Articulo, linea.Cantidad, linea.Precio, linea.Importe);
    }
}
