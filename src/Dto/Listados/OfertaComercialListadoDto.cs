/*
 * Header row for a commercial offer in listings: code, customer and commercial series as text,
 * plus its line rows. Lineas has no initialiser, so a new instance holds null, not an empty list,
 * until a caller assigns one.
 */
using System.Collections.Generic;
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Listados
{
    public class OfertaComercialListadoDto : BaseDto
    {
        private string _codigo;
        private string _cliente;
        private string _serieComercial;
        private List<LineaOfertaComercialListadoDto> _lineas;

        public string Codigo { get => _codigo; set => _codigo = value; }
        public string Cliente { get => _cliente; set => _cliente = value; }
        public string SerieComercial { get => _serieComercial; set => _serieComercial = value; }
        public List<LineaOfertaComercialListadoDto> Lineas { get => _lineas; set => _lineas = value; }
    }
}
