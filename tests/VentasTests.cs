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
using Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Facturacion.Application.Dto.Ofertas;
using Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas;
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
        private readonly Escenario e = new Escenario();
        private readonly EmpresaDto empresa;
        private readonly SerieComercialDto serie;
        private readonly ClienteDto cliente;
        private readonly ArticuloDto articulo;
        private readonly AlmacenDto almacen;
        private readonly IVADto iva;
        private readonly IGICDto igic;
        private readonly TipoNotaDto[] tipos;
        private readonly FacturaComercialService facturas;
        private readonly AlbaranComercialService albaranes;
        private readonly PedidoComercialService pedidos;
        private readonly OfertaComercialService ofertas;

        public VentasTests()
        {
            empresa = e.NuevaEmpresa("001");
            var serieEntity = new SerieComercial { Serie = "V", Descripcion = "Ventas", Ventas = true, Predeterminada = true };
            var facturacion = EmpresaFacturacionFactory.CreateEmpresa(e.Store.GetById<Empresa>(empresa.Id));
            facturacion.SeriesComerciales.Add(serieEntity);
            facturacion.SeriesComerciales.Add(new SerieComercial { Serie = "C", Compras = true });
            e.Store.SaveOrUpdate(facturacion);
            serie = serieEntity.ProjectedAs<SerieComercialDto>();
            cliente = Guardar(new Cliente { Codigo = "C01", Nombre = "Acme" }).ProjectedAs<ClienteDto>();
            articulo = Guardar(new Articulo { Codigo = "A1", Descripcion = "Tornillo", Inventariable = true, Empresa = facturacion.Empresa, Familia = Guardar(new Familia { Codigo = "F1" }) }).ProjectedAs<ArticuloDto>();
            almacen = Guardar(new Almacen { Codigo = "AL", Nombre = "Central", Empresa = facturacion.Empresa }).ProjectedAs<AlmacenDto>();
            iva = Guardar(new IVA { Codigo = "G", Porcentaje = 21 }).ProjectedAs<IVADto>();
            igic = Guardar(new IGIC { Codigo = "IG", Porcentaje = 7 }).ProjectedAs<IGICDto>();
            // One note type per document: offer, order, delivery note, invoice.
            tipos = new[]
            {
                Guardar(new TipoNota { Codigo = "O", AplicarEnOferta = true }),
                Guardar(new TipoNota { Codigo = "P", AplicarEnPedido = true }),
                Guardar(new TipoNota { Codigo = "A", AplicarEnPedido = true, AplicarEnAlbaran = true }),
                Guardar(new TipoNota { Codigo = "F", AplicarEnAlbaran = true, AplicarEnFactura = true }),
            }.Select(t => t.ProjectedAs<TipoNotaDto>()).ToArray();
            var stock = new CalculoStockService(e.Store);
            facturas = new FacturaComercialService(e.Store, e.Adapter, e.Autorizacion, null, stock);
            albaranes = new AlbaranComercialService(e.Store, e.Adapter, e.Autorizacion, null, stock, facturas);
            pedidos = new PedidoComercialService(e.Store, e.Adapter, e.Autorizacion, null, stock, albaranes);
            ofertas = new OfertaComercialService(e.Store, e.Adapter, e.Autorizacion, null, stock, pedidos);
        }

        private T Guardar<T>(T entity)
            where T : Ralrolio.Core.Domain.Entities.Base.Entity
        {
            e.Store.SaveOrUpdate(entity);
            return entity;
        }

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

        private static NotaDto Nota(TipoNotaDto tipo)
        {
            return new NotaDto { Tipo = tipo, Contenido = "Nota " + tipo.Codigo };
        }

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

        private OfertaComercialDto NuevaOferta(string codigo = "1")
        {
            var oferta = ofertas.NewDto();
            Cabecera(oferta, codigo);
            oferta.Lineas.Add(Linea(ofertas.NewLineaOferta(), 2, 50));
            oferta.Lineas.Add(Linea(ofertas.NewLineaOferta(), 1, 100, true));
            return oferta;
        }

        [Fact]
        public void Ciclo_completo()
        {
            var oferta = NuevaOferta();
            oferta.CrearPedido = true;
            oferta = ofertas.Save(oferta);
            var pedido = pedidos.GetById(e.Store.GetById<OfertaComercial>(oferta.Id).Pedido.Id);
            pedido.CrearAlbaran = true;
            pedido = pedidos.Save(pedido);
            var albaran = albaranes.GetById(e.Store.GetById<PedidoComercial>(pedido.Id).Albaran.Id);
            albaran.CrearFactura = true;
            albaran = albaranes.Save(albaran);
            var factura = facturas.GetById(e.Store.GetById<AlbaranComercial>(albaran.Id).Factura.Id);
            Assert.Equal(2, factura.Lineas.Count);
            var listado = pedidos.GetListadoPedidosComerciales(empresa, null, null, null, null, null, DateTime.MinValue, DateTime.MaxValue, null, null, DateTime.MinValue, DateTime.MaxValue);
            Assert.Equal(200, listado.Single().TotalPie);
        }
    }
}
