/*
 * Provides the application service for TipoNota entities on top of the generic BaseService,
 * converting between the entity and TipoNotaDto through the type adapter. New entities come from
 * TipoNotaFactory and existing ones from the repository by id. Clone and EntityFromDto both copy
 * properties before assigning Empresa, so the company always ends up being the one looked up by
 * id. TieneReferenciasAsociadas reports whether any Nota points at a given type.
 */
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Factories.Clientes;
using Ralrolio.Evolution.Domain.Validation;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Clientes;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes
{
    public class TipoNotaService : BaseService<TipoNota, TipoNotaDto>, ITipoNotaService
    {
        private IRepositoryFactoryWithTypeId<string> repositoryFactoryString;

        public TipoNotaService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            this.RepositoryFactoryString = repositoryFactoryString;
        }

        /// <summary>
        /// True when at least one Nota has this type. For example, three notes with Tipo.Id 7 and a
        /// dto with Id 7 give a count of 3, so the result is true.
        /// </summary>
        public bool TieneReferenciasAsociadas(TipoNotaDto dto)
        {
            // ReSharper disable ImplicitlyCapturedClosure
            return (from n in this.RepositoryFactory.GetAll<Nota>()
                    where n.Tipo.Id == dto.Id
                    select n).Count() > 0;
            // ReSharper restore ImplicitlyCapturedClosure
        }

        public IList<TipoNotaDto> GetAllTipoNotaByEmpresa(EmpresaDto empresa)
        {
            // Filters on empresa.Id, so a null empresa throws before the query is built.
            DirectSpecification<TipoNota> criteria = new DirectSpecification<TipoNota>(x => x.Empresa.Id == empresa.Id);
            // The list is materialized before projection, so the query runs once.
            IList<TipoNota> query = this.RepositoryFactory.GetAllMatching<TipoNota>(criteria).ToList();
            return query.ProjectedAsCollection<TipoNota, TipoNotaDto>(this.TypeAdapter);
        }

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString
        {
            get { return repositoryFactoryString; }
            set { repositoryFactoryString = value; }
        }

        /// <summary>
        /// Copies the loaded entity into a new factory-made instance, so the original stays
        /// untouched and the copy becomes a separate saved row.
        /// </summary>
        public override TipoNotaDto Clone(int entityId)
        {
            TipoNota originalEntity = this.RepositoryFactory.GetById<TipoNota>(entityId);
            TipoNota entity = TipoNotaFactory.CreateTipoNota();
            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto<TipoNota, TipoNota>(entity, originalEntity, true);
            // Resets Empresa by looking up the original's company id and does not keep the copied
            // reference.
            entity.Empresa = this.RepositoryFactory.GetById<Empresa>(originalEntity.Empresa.Id);
            // Saving happens before projection, so the returned dto describes the stored clone.
            this.RepositoryFactory.SaveOrUpdate(entity);
            return entity.ProjectedAs<TipoNotaDto>(this.TypeAdapter);
        }

        public override TipoNota EntityFromDto(TipoNotaDto dto)
        {
            TipoNota entity;
            // IsNew selects a fresh entity from the factory or the stored one loaded by dto.Id.
            if (dto.IsNew)
                entity = TipoNotaFactory.CreateTipoNota();
            else
                entity = this.RepositoryFactory.GetById<TipoNota>(dto.Id);
            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto<TipoNota, TipoNotaDto>(entity, dto, false);
            // Assigned after the copy, so the company is always loaded from the repository;
            // dto.Empresa must not be null.
            entity.Empresa = this.RepositoryFactory.GetById<Empresa>(dto.Empresa.Id);
            return entity;
        }

        public override TipoNotaDto NewDto()
        {
            return TipoNotaFactory.CreateTipoNota().ProjectedAs<TipoNotaDto>(this.TypeAdapter);
        }

        protected override bool Validate(TipoNota entity)
        {
            InternalValidationResult result = new TipoNotaValidator().Validate(entity);
            // Invalid when the validator returns null or a result with IsValid false.
            return result != null && result.IsValid;
        }

        /// <summary>
        /// The write permission name is separate from the read one below, so editing and viewing
        /// can be granted independently.
        /// </summary>
        protected override string CrudPermission
        {
            get { return "CrudTipoNota"; }
        }

        protected override string ReadPermission
        {
            get { return "AccesoTipoNota"; }
        }
    }
}
