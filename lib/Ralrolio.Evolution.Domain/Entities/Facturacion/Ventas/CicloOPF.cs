/*
 * Gathers what each sales document carries: company, series, client, discount and surcharge rates,
 * dates, payment, tariff and language settings, origin warehouse, destination address, tax
 * operation types, up to three representatives, notes and a footer. Lines are left to the concrete
 * documents, as AlbaranComercial keeps its own list.
 */
using System;
using System.Collections.Generic;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas
{
    /// <summary>
    /// The header shared by the sales documents: offer, order, delivery note and invoice.
    /// </summary>
    public abstract class CicloOPF : Entity
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public Empresa Empresa { get; set; }
        public SerieComercial SerieComercial { get; set; }
        public Cliente Cliente { get; set; }
        /// <summary>
        /// The discounts and surcharges are plain doubles that default to 0, with no unit or range
        /// enforced on them here.
        /// </summary>
        public double DtoAdicional1 { get; set; }
        public double DtoAdicional2 { get; set; }
        public double DtoArticulo { get; set; }
        public double DtoComercial1 { get; set; }
        public double DtoComercial2 { get; set; }
        public double DtoImporteAbono { get; set; }
        public double DtoImporteAnticipo { get; set; }
        public double DtoProntoPago { get; set; }
        public double Rappel { get; set; }
        public double RappelAdicional { get; set; }
        public double RecFinanciacion { get; set; }
        public double RecIVA { get; set; }
        public double RecPortes { get; set; }
        public double RecRecargoEquivalencia { get; set; }
        /// <summary>
        /// All dates are nullable, so a document without a given date holds null rather than a
        /// default date.
        /// </summary>
        public DateTime? FechaEntrega { get; set; }
        public DateTime? FechaGrabado { get; set; }
        public DateTime? FechaOferta { get; set; }
        public DateTime? FechaUltimaModificacion { get; set; }
        public string Observaciones { get; set; }
        public string Referencia { get; set; }
        public string UsuarioGrabado { get; set; }
        public Moneda Moneda { get; set; }
        public FormaPagoTercero FormaPago { get; set; }
        /// <summary>
        /// Discounts and prices each take their own tariff, which may be the same Tarifa or two
        /// different ones.
        /// </summary>
        public Tarifa TarifaDescuentos { get; set; }
        public Tarifa TarifaPrecios { get; set; }
        public Idioma Idioma { get; set; }
        public TipoDocumento TipoEfecto { get; set; }
        public ViaEnvio ViaEnvio { get; set; }
        public Almacen AlmacenOrigen { get; set; }
        public DomicilioTercero DomicilioDestino { get; set; }
        /// <summary>
        /// IVA and IGIC operation types are held separately, matching the two tax flags kept on
        /// each fiscal year.
        /// </summary>
        public TipoOperacionVentaIVA TipoOperacionVentaIVA { get; set; }
        public TipoOperacionVentaIGIC TipoOperacionVentaIGIC { get; set; }
        /// <summary>
        /// Three fixed representative slots rather than a list, so any unused slot simply stays
        /// null.
        /// </summary>
        public RepresentanteComercial Representante1 { get; set; }
        public RepresentanteComercial Representante2 { get; set; }
        public RepresentanteComercial Representante3 { get; set; }
        public IList<Nota> Notas { get; set; }
        /// <summary>
        /// The footer totals are their own entity. ICicloOPFService.CalculatePie derives a footer
        /// dto from a document's lines.
        /// </summary>
        public PieCicloOPF Pie { get; set; }
    }
}
