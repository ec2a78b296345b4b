/*
 * Adds a rule that every LineaOferta needs an Articulo to the inherited header rules. An empty
 * Lineas passes the line rule.
 */
using FluentValidation;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;

namespace Ralrolio.Evolution.Domain.Validation.Facturacion.Ventas
{
    public class OfertaComercialValidator : CicloOPFValidator<OfertaComercial>
    {
        public OfertaComercialValidator()
        {
            RuleForEach(x => x.Lineas).Must(l => l.Articulo != null);
        }
    }
}
