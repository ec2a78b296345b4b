/*
 * Header row for a purchase-order listing: number, supplier, series, warehouse and status as text,
 * four optional dates, a footer total and the line rows. None of the dates are compared or ordered
 * against each other here, so any mix of null and set values is allowed. The total is kept as a
 * double and also exposed as Spanish-formatted text.
 */
using System;
using System.Collections.Generic;
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class PedidoCompraListadoDto : BaseDto
    {
        private string _numero;
        private string _proveedor;
        private string _serie;
        private string _almacen;
        private string _estado;
        private DateTime? _fechaPedido;
        /// <summary>
        /// Planned, confirmed and actual reception dates are independent nullables, and each stays
        /// null until a caller sets it.
        /// </summary>
        private DateTime? _fechaRecepcionPrevista;
        private DateTime? _fechaRecepcionConfirmada;
        private DateTime? _fechaRecepcionReal;
        private double _totalPie;
        private List<LineaPedidoCompraListadoDto> _lineas;

        public string Numero { get => _numero; set => _numero = value; }
        public string Proveedor { get => _proveedor; set => _proveedor = value; }
        public string Serie { get => _serie; set => _serie = value; }
        public string Almacen { get => _almacen; set => _almacen = value; }
        /// <summary>
        /// Status is free text, with no fixed set of values enforced here.
        /// </summary>
        public string Estado { get => _estado; set => _estado = value; }
        public DateTime? FechaPedido { get => _fechaPedido; set => _fechaPedido = value; }
        public DateTime? FechaRecepcionPrevista { get => _fechaRecepcionPrevista; set => _fechaRecepcionPrevista = value; }
        public DateTime? FechaRecepcionConfirmada { get => _fechaRecepcionConfirmada; set => _fechaRecepcionConfirmada = value; }
        public DateTime? FechaRecepcionReal { get => _fechaRecepcionReal; set => _fechaRecepcionReal = value; }
        public double TotalPie { get => _totalPie; set => _totalPie = value; }
        /// <summary>
        /// Read-only text built on each access with N2 under es-ES. For example, 1500.5 gives
        /// "1.500,50".
        /// </summary>
        public string TotalPieToString => TotalPie.ToString("N2", new System.Globalization.CultureInfo("es-ES"));
        /// <summary>
        /// Starts null, so callers that loop over it need to handle a header with no list assigned.
        /// </summary>
        public List<LineaPedidoCompraListadoDto> Lineas { get => _lineas; set => _lineas = value; }
    }
}
