using System;
using System.Linq;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Domain.Business;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Empresas;
using Ralrolio.Evolution.Facturacion.Application.Authorization;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas;
using Ralrolio.Evolution.Facturacion.Domain;
using Ralrolio.Evolution.Facturacion.Domain.Factories.Facturacion;
using Ralrolio.Stubs;

// The caller's part: a new store with the rows every database starts with, a signed-in role
// holding the module's permissions, and the services made by hand.
var store = new InMemoryRepositoryFactory();
DatosIniciales.Cargar(store);
var autorizacion = new AuthorizationManagerStandIn(FacturacionMaestrosPermissions.Permissions);
var adapter = new MapsterTypeAdapter();

var empresaEntity = EmpresaFactory.CreateEmpresa();
empresaEntity.Codigo = "001";
empresaEntity.NombreEmpresa = "Distribuciones del Sur";
store.SaveOrUpdate(empresaEntity);
var empresa = empresaEntity.ProjectedAs<EmpresaDto>(adapter);
Console.WriteLine("Empresa {0} - {1}", empresa.Codigo, empresa.NombreEmpresa);

var grupos = new GrupoClienteService(store, adapter, autorizacion, null, store);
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

foreach (var grupo in grupos.GetAllGrupoClienteByEmpresa(empresa))
{
    Console.WriteLine("Grupo de clientes {0}: {1} - {2}", grupo.Id, grupo.Codigo, grupo.Descripcion);
}
foreach (var r in rutas.GetAllRutaClienteByEmpresa(empresa))
{
    Console.WriteLine("Ruta {0}: {1} - {2}", r.Id, r.Codigo, r.Descripcion);
}

// Sales: an offer turned into an order, the order into a delivery note, the note into an invoice.
var empresaFacturacion = EmpresaFacturacionFactory.CreateEmpresa(empresaEntity);
empresaFacturacion.AddSerieComercial(new SerieComercial { Serie = "V", Descripcion = "Ventas", Ventas = true, Predeterminada = true });
store.SaveOrUpdate(empresaFacturacion);
var clienteEntity = new Cliente { Codigo = "C01", Nombre = "Ferreteria Acme" };
var articuloEntity = new Articulo { Codigo = "A1", Descripcion = "Tornillo", Empresa = empresaEntity, Inventariable = true };
var almacenEntity = new Almacen { Codigo = "AL", Nombre = "Central", Empresa = empresaEntity };
var ivaEntity = new IVA { Codigo = "G", Descripcion = "General", Porcentaje = 21 };
store.SaveOrUpdate(clienteEntity);
store.SaveOrUpdate(articuloEntity);
store.SaveOrUpdate(almacenEntity);
store.SaveOrUpdate(ivaEntity);

var stock = new CalculoStockService(store);
var facturas = new FacturaComercialService(store, adapter, autorizacion, null, stock);
var albaranes = new AlbaranComercialService(store, adapter, autorizacion, null, stock, facturas);
var pedidos = new PedidoComercialService(store, adapter, autorizacion, null, stock, albaranes);
var ofertas = new OfertaComercialService(store, adapter, autorizacion, null, stock, pedidos);

var oferta = ofertas.NewDto();
oferta.Empresa = empresa;
oferta.Cliente = clienteEntity.ProjectedAs<ClienteDto>(adapter);
oferta.SerieComercial = ofertas.GetSerieComercialByDefault(oferta.Cliente, empresa);
oferta.Codigo = ofertas.GetNextCodigo(empresa, oferta.SerieComercial).ToString();
oferta.FechaOferta = DateTime.Today;
var lineaOferta = ofertas.NewLineaOferta();
lineaOferta.Articulo = articuloEntity.ProjectedAs<ArticuloDto>(adapter);
lineaOferta.AlmacenSalida = almacenEntity.ProjectedAs<AlmacenDto>(adapter);
lineaOferta.DescripcionArticulo = "Tornillo";
lineaOferta.Cantidad = 10;
lineaOferta.Precio = 1.5;
lineaOferta.IVA = ivaEntity.ProjectedAs<IVADto>(adapter);
oferta.Lineas.Add(lineaOferta);
oferta.CrearPedido = true;
oferta = ofertas.Save(oferta);
Console.WriteLine("Oferta {0}: total {1}", oferta.Codigo, oferta.Pie.TotalPie);

// The order lines come without tax: it is given again before the order becomes a delivery note.
var pedido = pedidos.GetById(pedidos.GetAllPedidosComercialesByEmpresa(empresa).Single().Id);
pedido.Lineas[0].IVA = lineaOferta.IVA;
pedido.CrearAlbaran = true;
pedido = pedidos.Save(pedido);
var albaran = albaranes.GetById(albaranes.GetAllAlbaranesComercialesByEmpresa(empresa).Single().Id);
albaran.CrearFactura = true;
albaranes.Save(albaran);
var factura = facturas.GetById(facturas.GetAllFacturasComercialesByEmpresa(empresa).Single().Id);
Console.WriteLine("Pedido {0}, albaran {1}, factura {2}", pedido.Codigo, albaran.Codigo, factura.Codigo);

foreach (var fila in pedidos.GetListadoPedidosComerciales(empresa, null, null, null, null, null, DateTime.MinValue, DateTime.MaxValue, null, null, DateTime.MinValue, DateTime.MaxValue))
{
    Console.WriteLine("Pedido {0} de {1}, serie {2}: total {3}", fila.Codigo, fila.Cliente, fila.SerieComercial, fila.TotalPieToString);
    foreach (var linea in fila.Lineas)
    {
        Console.WriteLine("  {0}: {1} x {2} = {3}", linea.Articulo, linea.Cantidad, linea.Precio, linea.Importe);
    }
}
