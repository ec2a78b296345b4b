using FluentValidation;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;

namespace Ralrolio.Evolution.Domain.Validation.Facturacion.Compras
{
    /// <summary>
    /// A purchase document needs what its service and reports read without a null check: the
    /// company, the series, the code, the supplier and an article on every line.
    /// </summary>
    public abstract class CicloCompraValidator<T> : InternalAbstractValidator<T>
        where T : CicloCompra
    {
        protected CicloCompraValidator()
        {
            RuleFor(x => x.Empresa).NotNull();
            RuleFor(x => x.SerieComercial).NotNull();
            RuleFor(x => x.Codigo).NotEmpty();
            RuleFor(x => x.Proveedor).NotNull();
            RuleForEach(x => x.Lineas).Must(linea => linea != null && linea.Articulo != null)
                .WithMessage("Cada línea necesita un artículo");
        }
    }
}
