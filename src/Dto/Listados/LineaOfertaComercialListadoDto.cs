/*
 * Flat listing row for one line of a commercial offer. Each property is a plain get and set over
 * its backing field, with no checks, so Importe is stored as given and never worked out here from
 * Cantidad and Precio.
 */
using System;
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class LineaOfertaComercialListadoDto : BaseDto
    {
        private string _articulo;
        private double _cantidad;
        /// <summary>
        /// Nullable, so a line with no delivery date keeps null rather than a default date.
        /// </summary>
        private DateTime? _fechaEntrega;
        private double _precio;
        private string _almacen;
        private double _importe;

        public string Articulo { get => _articulo; set => _articulo = value; }
        public double Cantidad { get => _cantidad; set => _cantidad = value; }
        public DateTime? FechaEntrega { get => _fechaEntrega; set => _fechaEntrega = value; }
        public double Precio { get => _precio; set => _precio = value; }
        public string Almacen { get => _almacen; set => _almacen = value; }
        public double Importe { get => _importe; set => _importe = value; }
    }
}
