using Mapster;
using Ralrolio.Core.Domain;

namespace Ralrolio.Core.Application.Dto
{
    /// <summary>
    /// Type adapter backed by Mapster: members map by name, nested entities to nested dtos,
    /// collections element by element and flattened names such as PoblacionId from Poblacion.Id.
    /// </summary>
    public class MapsterTypeAdapter : ITypeAdapter
    {
        private static readonly TypeAdapterConfig Config = CreateConfig();

        private static TypeAdapterConfig CreateConfig()
        {
            var config = new TypeAdapterConfig();
            config.Default.PreserveReference(true);
            return config;
        }

        public TTarget Adapt<TTarget>(object source)
        {
            if (source == null)
            {
                return default(TTarget);
            }
            return (TTarget)source.Adapt(source.GetType(), typeof(TTarget), Config);
        }
    }
}
