/*
 * Creates an OfertaComercial with empty Notas, Lineas and Revisiones lists so each can be added to
 * at once. Estado and Pedido are not assigned here.
 */
using System.Collections.Generic;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas
{
    public static class OfertaComercialFactory
    {
        public static OfertaComercial CreateOfertaComercial()
        {
            return new OfertaComercial { Notas = new List<Nota>(), Lineas = new List<LineaOferta>(), Revisiones = new List<OfertaComercial>() };
        }
    }
}
