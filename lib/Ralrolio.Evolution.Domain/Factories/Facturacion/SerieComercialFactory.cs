/*
 * Returns a new SerieComercial without setting any property. Both sales and purchase validators
 * require documents to have one.
 */
using Ralrolio.Evolution.Domain.Entities.Facturacion;

namespace Ralrolio.Evolution.Domain.Factories.Facturacion
{
    public static class SerieComercialFactory
    {
        public static SerieComercial CreateSerieComercial()
        {
            return new SerieComercial();
        }
    }
}
