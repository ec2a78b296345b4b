/*
 * Handles RepresentanteComercial records, which belong to an Empresa, over the generic
 * BaseService. It builds entities from DTOs, clones, validates, lists by Empresa and creates blank
 * DTOs. Every creation path here goes through RepresentanteComercialFactory.CreateRepresentante
 * with an Empresa. For that reason the parameterless NewDto throws, and callers use
 * NewDto(EmpresaDto) instead. Empresa, Poblacion and Provincia are resolved from the repository by
 * Id rather than taken from the DTO's nested objects. Clone is the only method that saves.
 */
using System;
using System.Collections.Generic;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Services.Interfaces.Maestros;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Clientes;
using Ralrolio.Evolution.Domain.Validation;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Facturacion
{
    public class RepresentanteService : BaseService<RepresentanteComercial, RepresentanteComercialDto>, IRepresentanteService
    {
        public RepresentanteService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            RepositoryFactoryString = repositoryFactoryString;
        }

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString { get; set; }

        private IEmpresaService EmpresaService { get; set; }

        /// <summary>
        /// The clone is first built for the original's Empresa and then receives the copied values.
        /// Its Empresa is looked up again by Id after the copy, so the saved clone refers to a
        /// repository-loaded Empresa.
        /// </summary>
        public override RepresentanteComercialDto Clone(int entityId)
        {
            var current = RepositoryFactory.GetById<RepresentanteComercial>(entityId);

            var clone = RepresentanteComercialFactory.CreateRepresentante(current.Empresa);
            clone = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(clone, current, true);
            clone.Empresa = RepositoryFactory.GetById<Empresa>(current.Empresa.Id);
            RepositoryFactory.SaveOrUpdate(clone);

            return clone.ProjectedAs<RepresentanteComercialDto>(TypeAdapter);
        }

        public override RepresentanteComercial EntityFromDto(RepresentanteComercialDto dto)
        {
            RepresentanteComercial entity;
            // The Empresa is loaded before branching because both paths need it: a new
            // representative is created for it, and an existing one is reassigned to it.
            // dto.Empresa must therefore be non-null.
            var empresa = RepositoryFactory.GetById<Empresa>(dto.Empresa.Id);
            if (dto.IsNew)
            {
                entity = RepresentanteComercialFactory.CreateRepresentante(empresa);
            }
            else
            {
                entity = RepositoryFactory.GetById<RepresentanteComercial>(dto.Id);
                entity.Empresa = empresa;
            }
            // Existing entities get their Empresa set before this copy, while the nested
            // references below are set after it.
            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entity, dto, false);
            // Poblacion and Provincia are set after the copy so the repository lookups take
            // precedence. A null nested DTO clears the reference instead of loading anything.
            entity.Poblacion = dto.Poblacion == null ? null : RepositoryFactory.GetById<Poblacion>(dto.Poblacion.Id);
            entity.Provincia = dto.Provincia == null ? null : RepositoryFactory.GetById<Provincia>(dto.Provincia.Id);
            return entity;
        }

        public override RepresentanteComercialDto NewDto()
        {
            // Representatives are always created for an Empresa, so this parameterless overload is
            // refused with an exception.
            throw new InvalidOperationException("Should call to NewDto(EmpresaDto selectedEmpresa)");
        }

        protected override bool Validate(RepresentanteComercial entity)
        {
            InternalAbstractValidator<RepresentanteComercial> validator = new RepresentanteComercialValidator();
            InternalValidationResult validationResult = validator.Validate(entity);
            // A null result from the validator counts as invalid.
            return (validationResult != null && validationResult.IsValid);
        }

        /// <summary>
        /// These are the permission names for changing and for reading representatives, supplied to
        /// BaseService.
        /// </summary>
        protected override string CrudPermission
        {
            get { return "CrudRepresentante"; }
        }

        protected override string ReadPermission
        {
            get { return "AccesoRepresentante"; }
        }

        /// <summary>
        /// Matches on Empresa Id only and returns the projected DTOs.
        /// </summary>
        public IList<RepresentanteComercialDto> GetAllRepresentanteByEmpresa(EmpresaDto empresa)
        {
            ISpecification<RepresentanteComercial> representanteSpec = new DirectSpecification<RepresentanteComercial>(x => x.Empresa.Id == empresa.Id);
            IList<RepresentanteComercialDto> result = RepositoryFactory.GetAllMatching(representanteSpec).ProjectedAsCollection<RepresentanteComercial, RepresentanteComercialDto>(TypeAdapter);

            return result;
        }

        /// <summary>
        /// Loads the Empresa by the given DTO's Id and returns an unsaved factory representative
        /// for it, projected to a DTO.
        /// </summary>
        public RepresentanteComercialDto NewDto(EmpresaDto selectedEmpresa)
        {
            var empresa = RepositoryFactory.GetById<Empresa>(selectedEmpresa.Id);
            return RepresentanteComercialFactory.CreateRepresentante(empresa).ProjectedAs<RepresentanteComercialDto>(TypeAdapter);
        }
    }
}
