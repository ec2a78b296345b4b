using System;

namespace Ralrolio.Core.Application.Dto.Base
{
    /// <summary>
    /// Names the entity a dto is projected from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MapFromAttribute : Attribute
    {
        public MapFromAttribute(Type sourceType)
        {
            SourceType = sourceType;
        }

        public Type SourceType { get; private set; }
    }
}
