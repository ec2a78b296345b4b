/*
 * Contract BaseService implements: list dtos for GetAll, detail dtos elsewhere; the one-parameter
 * form uses one type.
 */
using System.Collections.Generic;

namespace Ralrolio.Core.Application.Interfaces
{
    public interface IBaseService<TDto, TListDto>
    {
        IList<TListDto> GetAll();
        TDto GetById(int entityId);
        TDto NewDto();
        TDto Save(TDto dto);
        void Delete(int entityId);
        TDto Clone(int entityId);
    }

    public interface IBaseService<TDto> : IBaseService<TDto, TDto>
    {
    }
}
