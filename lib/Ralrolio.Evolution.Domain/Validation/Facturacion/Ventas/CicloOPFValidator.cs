/*
 * Holds the header rules that AlbaranComercialValidator, FacturaComercialValidator,
 * OfertaComercialValidator and PedidoComercialValidator inherit. Each of them adds a per-line
 * Articulo check in its own constructor.
 */
using FluentValidation;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;

namespace Ralrolio.Evolution.Domain.Validation.Facturacion.Ventas
{
    /// <summary>
    /// What every sales document needs: company, series, code and client.
    /// </summary>
    public abstract class CicloOPFValidator<T> : InternalAbstractValidator<T>
        where T : CicloOPF
    {
        /// <summary>
        /// This constructor is protected, so only subclasses build it. Their constructors run after
        /// it, so their rules are added after these four.
        /// </summary>
        protected CicloOPFValidator()
        {
            RuleFor(x => x.Empresa).NotNull();
            RuleFor(x => x.SerieComercial).NotNull();
            RuleFor(x => x.Codigo).NotEmpty();
            RuleFor(x => x.Cliente).NotNull();
        }
    }
}
