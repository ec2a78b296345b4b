using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Factories.Empresas;

namespace Ralrolio.Evolution.Application.Services.Implementation.Empresas
{
    /// <summary>
    /// Base of the services whose records hang one to one from a company.
    /// </summary>
    public abstract class EmpresaConEjercicioFiscalYActividadService<TEntity, TDto, TListDto> : BaseService<TEntity, TDto, TListDto>
        where TEntity : Entity
        where TDto : BaseDto
    {
        protected EmpresaConEjercicioFiscalYActividadService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
        }

        /// <summary>
        /// Makes the service's new entities.
        /// </summary>
        protected virtual Func<TEntity> EntityConstructor => null;

        /// <summary>
        /// References loaded together with the entity.
        /// </summary>
        protected virtual IList<Expression<Func<TEntity, object>>> RelatedProperties => new List<Expression<Func<TEntity, object>>>();

        /// <summary>
        /// An unsaved copy of the company and its tax address.
        /// </summary>
        protected Empresa CloneEmpresa(Empresa empresa)
        {
            var copia = EmpresaFactory.CreateEmpresa().CopyPropertyValuesFromDto(empresa, true);
            copia.DomicilioFiscal.CopyPropertyValuesFromDto(empresa.DomicilioFiscal, true);
            return copia;
        }
    }
}
