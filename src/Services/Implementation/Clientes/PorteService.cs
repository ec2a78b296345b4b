/*
 * Provides create, clone, validation and reference checks for Porte records on top of the generic
 * BaseService, translating between Porte entities and PorteDto objects through the repository
 * factory and the type adapter. EntityFromDto and Clone both start from either a
 * PorteFactory-built entity or a stored one, and DtoEntityPropertyReplicator copies values across.
 * NewDto returns an unsaved factory default. Clone is the only method here that saves; the others
 * leave persistence to the caller or to the base class.
 */
using System;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Clientes;
using Ralrolio.Evolution.Domain.Validation;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes
{
    public class PorteService : BaseService<Porte, PorteDto>, IPorteService
    {
        public PorteService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            RepositoryFactoryString = repositoryFactoryString;
        }

        /// <summary>
        /// Returns true when at least one Cliente points at this Porte through either AplicarPortes
        /// or AplicarPortes2, matching only on the DTO's Id.
        /// </summary>
        public bool TieneReferenciasAsociadas(PorteDto dto)
        {
            return RepositoryFactory.GetAll<Cliente>().Count(c => c.AplicarPortes.Id == dto.Id || c.AplicarPortes2.Id == dto.Id) > 0;
        }

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString { get; set; }

        /// <summary>
        /// Loads the stored Porte and copies its property values onto a fresh factory entity. It
        /// then saves that new entity and returns its DTO projection, leaving the original
        /// untouched.
        /// </summary>
        public override PorteDto Clone(int entityId)
        {
            var current = RepositoryFactory.GetById<Porte>(entityId);

            var clone = PorteFactory.CreatePorte();
            clone = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(clone, current, true);
            RepositoryFactory.SaveOrUpdate(clone);

            return clone.ProjectedAs<PorteDto>(TypeAdapter);
        }

        public override Porte EntityFromDto(PorteDto dto)
        {
            // A new DTO starts from a factory default and an existing one from its stored entity.
            // The DTO's values are then copied over it, and nothing is saved here.
            var entity = dto.IsNew ? PorteFactory.CreatePorte() : RepositoryFactory.GetById<Porte>(dto.Id);
            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entity, dto, false);
            return entity;
        }

        public override PorteDto NewDto()
        {
            var entity = PorteFactory.CreatePorte();
            return entity.ProjectedAs<PorteDto>(TypeAdapter);
        }

        protected override bool Validate(Porte entity)
        {
            InternalAbstractValidator<Porte> validator = new PorteValidator();
            InternalValidationResult validationResult = validator.Validate(entity);
            // A null result from the validator counts as invalid, just like a failed validation.
            return (validationResult != null && validationResult.IsValid);
        }

        /// <summary>
        /// These are the permission names for changing and for reading Porte records, supplied to
        /// BaseService.
        /// </summary>
        protected override string CrudPermission
        {
            get { return "CrudPorte"; }
        }

        protected override string ReadPermission
        {
            get { return "AccesoPorte"; }
        }
    }
}
