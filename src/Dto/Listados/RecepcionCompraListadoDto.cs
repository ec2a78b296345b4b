/*
 * Header row for a goods-receipt listing, with the same shape as the purchase-order header plus
 * its own FechaRecepcion. It carries number, supplier, series, warehouse, status, five optional
 * dates, a footer total and receipt line rows. Values are stored as given, with no cross-checks
 * between the dates.
 */
using System;
using System.Collections.Generic;
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class RecepcionCompraListadoDto : BaseDto
    {
        private string _numero;
        private string _proveedor;
        private string _serie;
        private string _almacen;
        private string _estado;
        /// <summary>
        /// FechaRecepcion is a separate field from the planned, confirmed and actual dates below.
        /// Nothing here keeps it equal to FechaRecepcionReal.
        /// </summary>
        private DateTime? _fechaRecepcion;
        private DateTime? _fechaRecepcionPrevista;
        private DateTime? _fechaRecepcionConfirmada;
        private DateTime? _fechaRecepcionReal;
        private double _totalPie;
        private List<LineaRecepcionCompraListadoDto> _lineas;

        public string Numero { get => _numero; set => _numero = value; }
        public string Proveedor { get => _proveedor; set => _proveedor = value; }
        public string Serie { get => _serie; set => _serie = value; }
        public string Almacen { get => _almacen; set => _almacen = value; }
        public string Estado { get => _estado; set => _estado = value; }
        public DateTime? FechaRecepcion { get => _fechaRecepcion; set => _fechaRecepcion = value; }
        public DateTime? FechaRecepcionPrevista { get => _fechaRecepcionPrevista; set => _fechaRecepcionPrevista = value; }
        public DateTime? FechaRecepcionConfirmada { get => _fechaRecepcionConfirmada; set => _fechaRecepcionConfirmada = value; }
        public DateTime? FechaRecepcionReal { get => _fechaRecepcionReal; set => _fechaRecepcionReal = value; }
        /// <summary>
        /// Raw double, kept alongside its formatted text form.
        /// </summary>
        public double TotalPie { get => _totalPie; set => _totalPie = value; }
        /// <summary>
        /// Recomputed on every read with the N2 pattern and es-ES separators. For example, 0.005
        /// rounds to "0,01" and 2000 gives "2.000,00".
        /// </summary>
        public string TotalPieToString => TotalPie.ToString("N2", new System.Globalization.CultureInfo("es-ES"));
        public List<LineaRecepcionCompraListadoDto> Lineas { get => _lineas; set => _lineas = value; }
    }
}
