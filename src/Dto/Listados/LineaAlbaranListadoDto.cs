/*
 * Flat listing line for an albaran. It repeats the customer, series and albaran number on each
 * line, and holds the article, a numeric quantity, price and amount, and several fields kept as
 * preformatted text.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Domain.Entities;
using System;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class LineaAlbaranListadoDto : BaseDto
    {
        private string cliente;
        private string serieComercial;
        private string numeroAlbaran;
        private string articulo;
        private double cantidad;
        private double precio;
        private double importe;
        private string cantidadEntregada;
        private string cantidadPendiente;
        private string iva;
        private string garantia;
        private string recargoEquivalencia;
        private DateTime? fechaEntregaOfertada;
        private string almacenSalida;

        public string Cliente { get => cliente; set => cliente = value; }
        public string SerieComercial { get => serieComercial; set => serieComercial = value; }
        public string NumeroAlbaran { get => numeroAlbaran; set => numeroAlbaran = value; }
        public string Articulo { get => articulo; set => articulo = value; }
        public double Cantidad { get => cantidad; set => cantidad = value; }
        public double Precio { get => precio; set => precio = value; }
        /// <summary>
        /// Stored as given rather than derived from Cantidad times Precio, so nothing here keeps
        /// the three consistent.
        /// </summary>
        public double Importe { get => importe; set => importe = value; }
        /// <summary>
        /// The delivered and pending quantities, like IVA, Garantia and RecargoEquivalencia below,
        /// are strings rather than numbers. They cannot be summed or compared numerically without
        /// parsing.
        /// </summary>
        public string CantidadEntregada { get => cantidadEntregada; set => cantidadEntregada = value; }
        public string CantidadPendiente { get => cantidadPendiente; set => cantidadPendiente = value; }
        public string IVA { get => iva; set => iva = value; }
        public string Garantia { get => garantia; set => garantia = value; }
        public string RecargoEquivalencia { get => recargoEquivalencia; set => recargoEquivalencia = value; }
        /// <summary>
        /// Nullable, so a line can carry no offered delivery date.
        /// </summary>
        public DateTime? FechaEntregaOfertada { get => fechaEntregaOfertada; set => fechaEntregaOfertada = value; }
        public string AlmacenSalida { get => almacenSalida; set => almacenSalida = value; }
    }
}
