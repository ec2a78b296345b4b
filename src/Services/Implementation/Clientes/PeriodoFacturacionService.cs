/*
 * Application service for billing periods. It turns DTOs into PeriodoFacturacion entities, clones
 * stored periods, lists the periods of a company and tells whether any client data still uses a
 * period. All data access goes through the inherited RepositoryFactory, and TypeAdapter projects
 * entities to DTOs. After property values are copied, the company link is always reset from the
 * repository by Empresa id.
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
    public class PeriodoFacturacionService : BaseService<PeriodoFacturacion, PeriodoFacturacionDto>, IPeriodoFacturacionService
    {
        #region Private variables

        private IRepositoryFactoryWithTypeId<string> _repositoryFactoryString; 
        #endregion

        #region Constructors

        public PeriodoFacturacionService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            RepositoryFactoryString = repositoryFactoryString;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Counts the ClienteDatos whose PeriodoFacturacion.Id matches dto.Id and returns true for
        /// one or more. A period with no clients gives false.
        /// </summary>
        public bool TieneReferenciasAsociadas(PeriodoFacturacionDto dto)
        {
            var clientes = RepositoryFactory.GetAll<ClienteDatos>().Where(c => c.PeriodoFacturacion.Id == dto.Id);
            return clientes.Count() > 0;
        }

        public IList<PeriodoFacturacionDto> GetAllPeriodoFacturacionByEmpresa(EmpresaDto empresa)
        {
            // The filter compares only Empresa.Id. The list is loaded before the projection to
            // PeriodoFacturacionDto.
            var spec = new DirectSpecification<PeriodoFacturacion>(x => x.Empresa.Id == empresa.Id);
            var list = RepositoryFactory.GetAllMatching<PeriodoFacturacion>(spec).ToList();
            return list.ProjectedAsCollection<PeriodoFacturacion, PeriodoFacturacionDto>(TypeAdapter);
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
        /// The clone starts from the factory's defaults. It takes the source period's values and
        /// the source's company, fetched again by id. It is saved before it is returned, so the
        /// returned DTO describes the stored copy, not the original.
        /// </summary>
        public override PeriodoFacturacionDto Clone(int entityId)
        {
            var entity = RepositoryFactory.GetById<PeriodoFacturacion>(entityId);
            var entityClon = PeriodoFacturacionFactory.CreatePeriodoFacturacion();

            entityClon = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entityClon, entity, true);

            entityClon.Empresa = RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Empresas.Empresa>(entity.Empresa.Id);

            RepositoryFactory.SaveOrUpdate(entityClon);

            return entityClon.ProjectedAs<PeriodoFacturacionDto>(TypeAdapter);
        }

        public override PeriodoFacturacion EntityFromDto(PeriodoFacturacionDto dto)
        {
            PeriodoFacturacion entidad;

            // IsNew decides the starting entity: a factory-built one for new DTOs, the stored one
            // loaded by dto.Id for existing DTOs. Copying the DTO's values onto it follows in both
            // cases.
            if (dto.IsNew)
            {
                entidad = PeriodoFacturacionFactory.CreatePeriodoFacturacion();
            }
            else
            {
                entidad = RepositoryFactory.GetById<PeriodoFacturacion>(dto.Id);
            }

            entidad = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entidad, dto, false);
            // The DTO's own company object is not used. Its Id alone selects the Empresa that the
            // repository returns, so with dto.Empresa.Id 3, company 3 is loaded and assigned.
            entidad.Empresa = RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Empresas.Empresa>(dto.Empresa.Id);
            return entidad;
        }

        public override PeriodoFacturacionDto NewDto()
        {
            return PeriodoFacturacionFactory.CreatePeriodoFacturacion().ProjectedAs<PeriodoFacturacionDto>(TypeAdapter);
        }

        protected override bool Validate(PeriodoFacturacion entity)
        {
            var result = new PeriodoFacturacionValidator().Validate(entity);
            // The result is false when the validator returns null or reports errors.
            return(result != null && result.IsValid);
        }
        #endregion
    }
}
