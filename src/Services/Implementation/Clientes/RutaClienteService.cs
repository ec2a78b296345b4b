/*
 * Manages RutaCliente records, each tied to an Empresa, on top of the generic BaseService. It
 * builds entities from DTOs, clones and validates them, lists the routes of one Empresa and
 * reports whether any ClienteDatos still uses a route. Entities come from RutaClienteFactory or
 * the repository and get their property values through DtoEntityPropertyReplicator. Their Empresa
 * is then set from a repository lookup by Id, after the copy. Clone is the only method here that
 * saves; EntityFromDto returns an unsaved entity for the caller or base class to persist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Entities;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Factories.Clientes;
using Ralrolio.Evolution.Domain.Validation;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes
{
    public class RutaClienteService : BaseService<RutaCliente, RutaClienteDto>, IRutaClienteService
    {
        public RutaClienteService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            RepositoryFactoryString = repositoryFactoryString;
        }

        /// <summary>
        /// True when any ClienteDatos has this route as its Ruta, compared by Id.
        /// </summary>
        public bool TieneReferenciasAsociadas(RutaClienteDto dto)
        {
            return RepositoryFactory.GetAll<ClienteDatos>().Count(c => c.Ruta.Id == dto.Id) > 0;
        }

        /// <summary>
        /// Filters RutaCliente by Empresa Id only, so the empresa argument needs nothing but a
        /// valid Id. The matches are projected into a DTO list.
        /// </summary>
        public IList<RutaClienteDto> GetAllRutaClienteByEmpresa(EmpresaDto empresa)
        {
            ISpecification<RutaCliente> rutaClienteSpec = new DirectSpecification<RutaCliente>(x => x.Empresa.Id == empresa.Id);
            IList<RutaClienteDto> result = RepositoryFactory.GetAllMatching(rutaClienteSpec).ProjectedAsCollection<RutaCliente, RutaClienteDto>(TypeAdapter);

            return result;
        }

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString { get; set; }

        /// <summary>
        /// Copies the stored route onto a new factory entity and reloads its Empresa by Id, so the
        /// clone refers to a repository-loaded Empresa. It then saves the clone and projects it to
        /// a DTO.
        /// </summary>
        public override RutaClienteDto Clone(int entityId)
        {
            var current = RepositoryFactory.GetById<RutaCliente>(entityId);

            var clone = RutaClienteFactory.CreateRutaCliente();
            clone = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(clone, current, true);
            clone.Empresa = RepositoryFactory.GetById<Empresa>(current.Empresa.Id);
            RepositoryFactory.SaveOrUpdate(clone);

            return clone.ProjectedAs<RutaClienteDto>(TypeAdapter);
        }

        public override RutaCliente EntityFromDto(RutaClienteDto dto)
        {
            var entity = dto.IsNew ? RutaClienteFactory.CreateRutaCliente() : RepositoryFactory.GetById<RutaCliente>(dto.Id);
            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entity, dto);
            // Empresa is resolved by Id after the copy, replacing whatever the replicator set, so
            // dto.Empresa must be non-null. For example, a DTO whose Empresa has Id 5 ends up
            // holding the stored Empresa 5.
            entity.Empresa = RepositoryFactory.GetById<Empresa>(dto.Empresa.Id);
            return entity;
        }

        /// <summary>
        /// The DTO carries only what RutaClienteFactory sets; EntityFromDto will later need its
        /// Empresa filled in.
        /// </summary>
        public override RutaClienteDto NewDto()
        {
            var entity = RutaClienteFactory.CreateRutaCliente();
            return entity.ProjectedAs<RutaClienteDto>(TypeAdapter);
        }

        protected override bool Validate(RutaCliente entity)
        {
            InternalAbstractValidator<RutaCliente> validator = new RutaClienteValidator(); 
            InternalValidationResult validationResult = validator.Validate(entity);
            // A null result from the validator is treated as invalid.
            return (validationResult != null && validationResult.IsValid);
        }

        /// <summary>
        /// These are the permission names for changing and for reading routes, supplied to
        /// BaseService.
        /// </summary>
        protected override string CrudPermission
        {
            get { return "CrudRutaCliente"; }
        }

        protected override string ReadPermission
        {
            get { return "AccesoRutaCliente"; }
        }
    }
}
