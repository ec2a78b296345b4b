/*
 * Application service for client groups: it builds GrupoCliente entities from DTOs, clones them,
 * lists them by company and reports whether any client data still refers to a group. Reads and
 * writes go through the inherited RepositoryFactory, and results are turned into DTOs with the
 * inherited TypeAdapter. EntityFromDto and Clone both copy property values first and then fetch
 * the Empresa again by its id, so the entity's company comes from the repository and not from the
 * copied values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Factories.Clientes;
using Ralrolio.Evolution.Domain.Validation;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes
{
    public class GrupoClienteService : BaseService<GrupoCliente, GrupoClienteDto>, IGrupoClienteService
    {
        #region Private variables

        private IRepositoryFactoryWithTypeId<string> _repositoryFactoryString; 
        #endregion

        #region Constructors

        public GrupoClienteService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            RepositoryFactoryString = repositoryFactoryString;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true when at least one ClienteDatos has a Grupo whose Id equals dto.Id, and
        /// false for a group no client uses. No other field of the DTO is read.
        /// </summary>
        public bool TieneReferenciasAsociadas(GrupoClienteDto dto)
        {
            var clientes = RepositoryFactory.GetAll<ClienteDatos>().Where(c => c.Grupo.Id == dto.Id);
            return clientes.Count() > 0;
        }

        public IList<GrupoClienteDto> GetAllGrupoClienteByEmpresa(EmpresaDto empresa)
        {
            // Only the company's Id is matched. ToList loads the matching groups before they are
            // projected to DTOs.
            var spec = new DirectSpecification<GrupoCliente>(x => x.Empresa.Id == empresa.Id);
            var list = RepositoryFactory.GetAllMatching<GrupoCliente>(spec).ToList();
            return list.ProjectedAsCollection<GrupoCliente, GrupoClienteDto>(TypeAdapter);
        }
        #endregion

        #region Private Methods

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString
        {
            get => _repositoryFactoryString;
            set => _repositoryFactoryString = value;
        }

        #endregion

        #region Base Service Implementation

        /// <summary>
        /// Loads the source group, copies its values into a new factory-built group, links the copy
        /// to the source's company fetched by id, saves the copy and returns it as a DTO.
        /// </summary>
        public override GrupoClienteDto Clone(int entityId)
        {
            var entity = RepositoryFactory.GetById<GrupoCliente>(entityId);
            var entityClon = GrupoClienteFactory.CreateGrupoCliente();

            entityClon = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entityClon, entity, true);

            entityClon.Empresa = RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Empresas.Empresa>(entity.Empresa.Id);

            RepositoryFactory.SaveOrUpdate(entityClon);

            return entityClon.ProjectedAs<GrupoClienteDto>(TypeAdapter);
        }

        public override GrupoCliente EntityFromDto(GrupoClienteDto dto)
        {
            GrupoCliente entidad;

            // A new DTO starts from a factory-built entity. Otherwise the stored entity is loaded
            // so that the copied values overwrite it. For example, with IsNew false and Id 7,
            // group 7 is loaded and the DTO's fields are copied onto it.
            if (dto.IsNew)
            {
                entidad = GrupoClienteFactory.CreateGrupoCliente();
            }
            else
            {
                entidad = RepositoryFactory.GetById<GrupoCliente>(dto.Id);
            }

            entidad = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entidad, dto, false);
            entidad.Empresa = RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Empresas.Empresa>(dto.Empresa.Id);
            return entidad;
        }

        public override GrupoClienteDto NewDto()
        {
            // The template DTO carries whatever defaults the factory sets on a new, unsaved group.
            return GrupoClienteFactory.CreateGrupoCliente().ProjectedAs<GrupoClienteDto>(TypeAdapter);
        }

        protected override bool Validate(GrupoCliente entity)
        {
            var result = new GrupoClienteValidator().Validate(entity);
            // A null validator result counts as invalid, just as a failed result does.
            return(result != null && result.IsValid);
        }

        protected override string CrudPermission
        {
            get { return "CrudGrupoCliente"; }
        }

        protected override string ReadPermission
        {
            get { return "AccesoGrupoCliente"; }
        }

        #endregion
    }
}
