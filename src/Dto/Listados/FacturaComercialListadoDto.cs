/*
 * Listing row for one factura comercial: code, customer and series as display strings, plus its
 * lines.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Domain.Entities;
using System.Collections.Generic;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class FacturaComercialListadoDto : BaseDto
    {
        private string codigo;
        private string cliente;
        private string serieComercial;
        private List<LineaFacturaComercialListadoDto> lineas;

        public string Codigo { get => codigo; set => codigo = value; }
        public string Cliente { get => cliente; set => cliente = value; }
        public string SerieComercial { get => serieComercial; set => serieComercial = value; }
        /// <summary>
        /// Stays null until a list is assigned, because nothing here creates one.
        /// </summary>
        public List<LineaFacturaComercialListadoDto> Lineas { get => lineas; set => lineas = value; }
    }
}
