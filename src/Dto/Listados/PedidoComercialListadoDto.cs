/*
 * Header row for a commercial order listing: code, customer, commercial series, optional order
 * date, footer total and line rows. Lineas starts null until it is assigned.
 */
using System;
using System.Collections.Generic;
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class PedidoComercialListadoDto : BaseDto
    {
        private string _codigo;
        private string _cliente;
        private string _serieComercial;
        private DateTime? _fechaPedido;
        private double _totalPie;
        private List<LineaPedidoComercialListadoDto> _lineas;

        public string Codigo { get => _codigo; set => _codigo = value; }
        public string Cliente { get => _cliente; set => _cliente = value; }
        public string SerieComercial { get => _serieComercial; set => _serieComercial = value; }
        public DateTime? FechaPedido { get => _fechaPedido; set => _fechaPedido = value; }
        public double TotalPie { get => _totalPie; set => _totalPie = value; }
        /// <summary>
        /// Builds a new es-ES CultureInfo on each read and applies N2. For example, 12345.678
        /// becomes "12.345,68", with dot grouping, comma decimals and rounding to two places.
        /// </summary>
        public string TotalPieToString => TotalPie.ToString("N2", new System.Globalization.CultureInfo("es-ES"));
        public List<LineaPedidoComercialListadoDto> Lineas { get => _lineas; set => _lineas = value; }
    }
}
