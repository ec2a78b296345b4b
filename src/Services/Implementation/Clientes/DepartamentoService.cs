/*
 * Provides the application service for Departamento entities on top of the generic BaseService,
 * converting between the entity and DepartamentoDto through the type adapter. New entities come
 * from DepartamentoFactory and existing ones from the repository by id. Both Clone and
 * EntityFromDto copy properties first and then assign Empresa, so the Empresa they end with is
 * always the one just looked up by id.
 */
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Factories.Clientes;
using Ralrolio.Evolution.Domain.Validation;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes;
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Evolution.Application.Dto.Empresas;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes
{
    public class DepartamentoService : BaseService<Departamento, DepartamentoDto>, IDepartamentoService
    {
        private IRepositoryFactoryWithTypeId<string> repositoryFactoryString;

        public DepartamentoService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            this.RepositoryFactoryString = repositoryFactoryString;
        }

        /// <summary>
        /// True when at least one ClienteDatos row points at this department. For example, two
        /// clients with Departamento.Id 5 and a dto with Id 5 give a count of 2, so the result is
        /// true.
        /// </summary>
        public bool TieneReferenciasAsociadas(DepartamentoDto dto)
        {
            // ReSharper disable ImplicitlyCapturedClosure
            return (from c in this.RepositoryFactory.GetAll<ClienteDatos>()
                    where c.Departamento.Id == dto.Id
                    select c).Count() > 0;
            // ReSharper restore ImplicitlyCapturedClosure
        }

        public IList<DepartamentoDto> GetAllDepartamentoByEmpresa(EmpresaDto empresa)
        {
            // Reads empresa.Id, so a null empresa throws before any query runs.
            DirectSpecification<Departamento> criteria = new DirectSpecification<Departamento>(x => x.Empresa.Id == empresa.Id);
            // ToList runs the query once, so the projection below works on a finished list.
            IList<Departamento> query = this.RepositoryFactory.GetAllMatching<Departamento>(criteria).ToList();
            return query.ProjectedAsCollection<Departamento, DepartamentoDto>(this.TypeAdapter);
        }

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString
        {
            get { return repositoryFactoryString; }
            set { repositoryFactoryString = value; }
        }

        /// <summary>
        /// Builds a fresh entity from the factory instead of reusing the loaded one, so the
        /// original row stays unchanged and the copy is saved as a separate entity.
        /// </summary>
        public override DepartamentoDto Clone(int entityId)
        {
            Departamento originalEntity = this.RepositoryFactory.GetById<Departamento>(entityId);
            Departamento entity = DepartamentoFactory.CreateDepartamento();
            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto<Departamento, Departamento>(entity, originalEntity, true);
            // Looks the company up again by the original's Empresa id and does not keep the
            // reference the replicator copied.
            entity.Empresa = this.RepositoryFactory.GetById<Empresa>(originalEntity.Empresa.Id);
            // The clone is persisted before projection, so the returned dto reflects the saved
            // entity.
            this.RepositoryFactory.SaveOrUpdate(entity);
            return entity.ProjectedAs<DepartamentoDto>(this.TypeAdapter);
        }

        public override Departamento EntityFromDto(DepartamentoDto dto)
        {
            Departamento entity;
            // The IsNew flag decides between a factory-made entity and one loaded by dto.Id.
            if (dto.IsNew)
                entity = DepartamentoFactory.CreateDepartamento();
            else
                entity = this.RepositoryFactory.GetById<Departamento>(dto.Id);
            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto<Departamento, DepartamentoDto>(entity, dto, false);
            // Empresa is assigned after the copy so it comes from the repository; dto.Empresa must
            // not be null.
            entity.Empresa = this.RepositoryFactory.GetById<Empresa>(dto.Empresa.Id);
            return entity;
        }

        public override DepartamentoDto NewDto()
        {
            return DepartamentoFactory.CreateDepartamento().ProjectedAs<DepartamentoDto>(this.TypeAdapter);
        }

        protected override bool Validate(Departamento entity)
        {
            InternalValidationResult result = new DepartamentoValidator().Validate(entity);
            // A null validator result counts as invalid, as does any result with IsValid false.
            return result != null && result.IsValid;
        }

        /// <summary>
        /// The write permission name differs from the read one below, so the two can be granted
        /// separately.
        /// </summary>
        protected override string CrudPermission
        {
            get { return "CrudDepartamento"; }
        }

        protected override string ReadPermission
        {
            get { return "AccesoDepartamento"; }
        }
    }
}
