/*
 * Converts any object to TTarget; MapsterTypeAdapter implements it.
 */
namespace Ralrolio.Core.Domain
{
    public interface ITypeAdapter
    {
        TTarget Adapt<TTarget>(object source);
    }
}
