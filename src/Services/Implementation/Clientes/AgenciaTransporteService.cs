/*
 * Application service for transport agencies, built on BaseService, which turns
 * AgenciaTransporteDto objects into AgenciaTransporte entities and projects them back through the
 * type adapter. An agency is always created through AgenciaTransporteFactory with a company
 * (Empresa) loaded from the repository, so new DTOs must come from NewDto(EmpresaDto) rather than
 * the parameterless override. EntityFromDto resolves company, town and province by id, and
 * Validate runs AgenciaTransporteValidator on the entity.
 */
using System;
using System.Collections.Generic;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Entities;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Services.Interfaces.Maestros;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Clientes;
using Ralrolio.Evolution.Domain.Specifications;
using Ralrolio.Evolution.Domain.Validation;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes
{
    public class AgenciaTransporteService : BaseService<AgenciaTransporte, AgenciaTransporteDto>, IAgenciaTransporteService
    {
        /// <summary>
        /// Repository factory for string-keyed entities, held alongside the int-keyed
        /// RepositoryFactory that the base class provides.
        /// </summary>
        private IRepositoryFactoryWithTypeId<string> _repositoryFactoryString;
        private IEmpresaService _empresaService;

        public AgenciaTransporteService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker,
            IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            RepositoryFactoryString = repositoryFactoryString;
        }

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString { get => _repositoryFactoryString; set => _repositoryFactoryString = value; }
        private IEmpresaService EmpresaService { get => _empresaService; set => _empresaService = value; }

        /// <summary>
        /// Builds a fresh agency for the source's company and copies the source's properties onto
        /// it. It then reattaches the company by id, saves, and returns the saved copy projected as
        /// a DTO.
        /// </summary>
        public override AgenciaTransporteDto Clone(int entityId)
        {
            AgenciaTransporte entity = RepositoryFactory.GetById<AgenciaTransporte>(entityId);
            AgenciaTransporte agenciaTransporteClon = AgenciaTransporteFactory.CreateAgenciaTransporte(entity.Empresa);
            // The same replicator as in EntityFromDto, but with true where that call passes false.
            // Its return value replaces the clone variable, so the steps below act on what the
            // replicator returns.
            agenciaTransporteClon = Core.Application.DtoEntityPropertyReplicator.CopyPropertyValuesFromDto<AgenciaTransporte, AgenciaTransporte>(agenciaTransporteClon, entity, true);
            // Set again after the copy, so whatever Empresa the copy left on the clone is replaced
            // by one loaded freshly by the source company's Id.
            agenciaTransporteClon.Empresa = RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Empresas.Empresa>(entity.Empresa.Id);
            RepositoryFactory.SaveOrUpdate<AgenciaTransporte>(agenciaTransporteClon);
            return agenciaTransporteClon.ProjectedAs<AgenciaTransporteDto>(TypeAdapter);
        }

        /// <summary>
        /// New DTOs get a factory-built entity bound to the company. Existing ones load the stored
        /// entity by Id and have their company reassigned, so a DTO carrying a different Empresa
        /// moves the agency to that company.
        /// </summary>
        public override AgenciaTransporte EntityFromDto(AgenciaTransporteDto dto)
        {
            AgenciaTransporte entity;
            Ralrolio.Evolution.Domain.Entities.Empresas.Empresa empresa;
            // Dereferences dto.Empresa before anything else, so it must not be null.
            empresa = RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Empresas.Empresa>(dto.Empresa.Id);
            if (dto.IsNew)
                entity = AgenciaTransporteFactory.CreateAgenciaTransporte(empresa);
            else
            {
                entity = RepositoryFactory.GetById<AgenciaTransporte>(dto.Id);
                entity.Empresa = empresa;
            }
            // Copies the DTO's values after the entity and company are in place. Town and province
            // are then resolved separately, since the DTO carries only an id or a province object
            // for them.
            entity = Core.Application.DtoEntityPropertyReplicator.CopyPropertyValuesFromDto<AgenciaTransporte, AgenciaTransporteDto>(entity, dto, false);
            // A null PoblacionId clears the town. For example, a PoblacionId of 7 loads Poblacion
            // 7 and assigns it.
            if (dto.PoblacionId.HasValue)
                entity.AssignPoblacion(RepositoryFactory.GetById<Poblacion>(dto.PoblacionId.Value));
            else
                entity.AssignPoblacion(null);

            // Province follows the same pattern but keys off the Provincia object, loading it
            // again by its Id; a null Provincia clears it.
            if (dto.Provincia != null)
                entity.AssignProvincia(RepositoryFactory.GetById<Provincia>(dto.Provincia.Id));
            else
                entity.AssignProvincia(null);

            return entity;
        }

        public IList<AgenciaTransporteDto> GetAllAgenciasTransporteByEmpresa(EmpresaDto empresa)
        {
            // Filters by the company's Id through the specification and projects every match to a
            // DTO. empresa must not be null.
            return RepositoryFactory.GetAllMatching<AgenciaTransporte>(AgenciaTransporteSpecification.GetAllAgenciasTransporteByEmpresa(empresa.Id)).ProjectedAsCollection<AgenciaTransporte, AgenciaTransporteDto>(TypeAdapter);
        }

        public override AgenciaTransporteDto NewDto()
        {
            // Always throws, because an agency here is only built with a company.
            throw new InvalidOperationException("Should call to NewDto(EmpresaDto selectedEmpresa)");
        }

        public AgenciaTransporteDto NewDto(EmpresaDto selectedEmpresa)
        {
            // Loads the company by the DTO's Id and projects a new factory-built agency; no save
            // call is made here.
            var emp = RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Empresas.Empresa>(selectedEmpresa.Id);
            return AgenciaTransporteFactory.CreateAgenciaTransporte(emp).ProjectedAs<AgenciaTransporteDto>(TypeAdapter);
        }

        protected override bool Validate(AgenciaTransporte entity)
        {
            var validator = new AgenciaTransporteValidator();
            var validationResult = validator.Validate(entity);
            // A null validator result counts as invalid, and so does any result whose IsValid is
            // false.
            return validationResult != null && validationResult.IsValid;
        }

        /// <summary>
        /// Overrides that give the base class its permission names, one for create, update and
        /// delete, and one for read access.
        /// </summary>
        protected override string CrudPermission => "CrudAgenciaTransporte";
        protected override string ReadPermission => "AccesoAgenciaTransporte";
    }
}
