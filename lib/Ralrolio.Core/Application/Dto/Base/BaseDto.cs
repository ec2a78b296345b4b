using System.Collections.Generic;
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Core.Application.Dto.Base
{
    public abstract class BaseDto : BaseDtoWithTypeId<int>
    {
        /// <summary>
        /// The objects to validate along with this one; a new list each time.
        /// </summary>
        public virtual IList<BaseDtoWithTypeId<int>> ToValidate => new List<BaseDtoWithTypeId<int>> { this };

        public bool IsTheSame(Entity entity)
        {
            return entity != null && entity.Id == Id;
        }
    }
}
