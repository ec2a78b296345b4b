/*
 * Flat listing line for a factura comercial: article, quantity, optional delivery date, price,
 * warehouse and amount.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Domain.Entities;
using System;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class LineaFacturaComercialListadoDto : BaseDto
    {
        private string articulo;
        private double cantidad;
        private DateTime? fechaEntrega;
        private double precio;
        private string almacen;
        private double importe;

        public string Articulo { get => articulo; set => articulo = value; }
        public double Cantidad { get => cantidad; set => cantidad = value; }
        public DateTime? FechaEntrega { get => fechaEntrega; set => fechaEntrega = value; }
        public double Precio { get => precio; set => precio = value; }
        public string Almacen { get => almacen; set => almacen = value; }
        /// <summary>
        /// Set independently of Cantidad and Precio, since no calculation ties them together here.
        /// </summary>
        public double Importe { get => importe; set => importe = value; }
    }
}
