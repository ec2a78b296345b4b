using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Application.Exceptions;
using Ralrolio.Core.Application.Interfaces;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Core.Domain.Exceptions;

namespace Ralrolio.Core.Application
{
    public abstract class BaseService<TEntity, TDto, TListDto> : IBaseService<TDto, TListDto>
        where TEntity : Entity
        where TDto : BaseDto
    {
        protected BaseService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker)
        {
            RepositoryFactory = repositoryFactory;
            TypeAdapter = typeAdapter;
            AuthorizationManager = authorizationManager;
        }

        protected IRepositoryFactory RepositoryFactory { get; private set; }
        protected ITypeAdapter TypeAdapter { get; private set; }
        protected IAuthorizationManager AuthorizationManager { get; private set; }

        /// <summary>
        /// Permission needed to save or delete; null means no check.
        /// </summary>
        protected virtual string CrudPermission => null;

        /// <summary>
        /// Permission needed to list or read; null means no check.
        /// </summary>
        protected virtual string ReadPermission => null;

        public virtual IList<TListDto> GetAll()
        {
            CheckPermission(ReadPermission, "GetAll");
            return RepositoryFactory.GetAll<TEntity>().ProjectedAsCollection<TEntity, TListDto>(TypeAdapter);
        }

        public virtual TDto GetById(int entityId)
        {
            CheckPermission(ReadPermission, "GetById");
            return GetEntityById(entityId).ProjectedAs<TDto>(TypeAdapter);
        }

        public virtual TDto Save(TDto dto)
        {
            CheckPermission(CrudPermission, "Save");
            // A refused save leaves the stored record as it was, as the rolled-back transaction would.
            TEntity stored = dto.IsNew ? null : GetEntityById(dto.Id);
            List<KeyValuePair<PropertyInfo, object>> before = Values(stored);
            var entity = EntityFromDto(dto);
            if (!Validate(entity))
            {
                before.ForEach(v => v.Key.SetValue(stored, v.Value));
                throw new ValidationException(typeof(TEntity).Name);
            }
            RepositoryFactory.SaveOrUpdate(entity);
            return entity.ProjectedAs<TDto>(TypeAdapter);
        }

        public virtual void Delete(int entityId)
        {
            CheckPermission(CrudPermission, "Delete");
            RepositoryFactory.Delete<TEntity>(entityId);
        }

        public abstract TDto NewDto();

        public abstract TDto Clone(int entityId);

        public abstract TEntity EntityFromDto(TDto dto);

        protected abstract bool Validate(TEntity entity);

        protected TEntity GetEntityById(int id)
        {
            return RepositoryFactory.GetById<TEntity>(id);
        }

        private static List<KeyValuePair<PropertyInfo, object>> Values(TEntity entity)
        {
            if (entity == null)
            {
                return new List<KeyValuePair<PropertyInfo, object>>();
            }
            return entity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0)
                .Select(p => new KeyValuePair<PropertyInfo, object>(p, p.GetValue(entity))).ToList();
        }

        private void CheckPermission(string permission, string operation)
        {
            if (permission != null && !AuthorizationManager.HasPermission(permission))
            {
                throw new UnauthorizedException().WithViolatedPermission(permission).WithEntityType(typeof(TEntity).Name).WithOperationtype(operation);
            }
        }
    }

    public abstract class BaseService<TEntity, TDto> : BaseService<TEntity, TDto, TDto>, IBaseService<TDto>
        where TEntity : Entity
        where TDto : BaseDto
    {
        protected BaseService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
        }
    }
}
