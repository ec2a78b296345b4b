/*
 * Listing row for one line of a commercial order: article, quantity, warehouse, two optional
 * customer arrival dates, price and amount, all as plain properties with no validation or
 * computation.
 */
using System;
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class LineaPedidoComercialListadoDto : BaseDto
    {
        private string _articulo;
        private double _cantidad;
        private string _almacen;
        /// <summary>
        /// The Req and Conf dates are separate nullable values, so either can be null while the
        /// other is set, and nothing here orders them.
        /// </summary>
        private DateTime? _fechaLlegadaClienteReq;
        private DateTime? _fechaLlegadaClienteConf;
        private double _precio;
        private double _importe;

        public string Articulo { get => _articulo; set => _articulo = value; }
        public double Cantidad { get => _cantidad; set => _cantidad = value; }
        public string Almacen { get => _almacen; set => _almacen = value; }
        public DateTime? FechaLlegadaClienteReq { get => _fechaLlegadaClienteReq; set => _fechaLlegadaClienteReq = value; }
        public DateTime? FechaLlegadaClienteConf { get => _fechaLlegadaClienteConf; set => _fechaLlegadaClienteConf = value; }
        public double Precio { get => _precio; set => _precio = value; }
        /// <summary>
        /// Stored as supplied, not computed from Cantidad times Precio.
        /// </summary>
        public double Importe { get => _importe; set => _importe = value; }
    }
}
