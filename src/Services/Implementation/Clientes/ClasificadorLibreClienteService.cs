/*
 * Manages ClasificadorLibreCliente records: turns DTOs into entities, lists the records of one
 * company, clones a record and tells whether any ClienteDatos still uses one. EntityFromDto and
 * Clone obtain an entity from the factory or the repository, copy values onto it with
 * DtoEntityPropertyReplicator and afterwards reload Empresa by Id; Clone is the only method here
 * that saves.
 */
namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    using Ralrolio.Core.Application;
    using Ralrolio.Core.Application.Authorization;
    using Ralrolio.Core.Application.Authorization.Interfaces;
    using Ralrolio.Core.Application.Dto;
    using Ralrolio.Core.Domain;
    using Ralrolio.Core.Domain.Specification;
    using Ralrolio.Core.Infraestructure.Validation;
    using Ralrolio.Evolution.Application.Dto.Clientes;
    using Ralrolio.Evolution.Application.Dto.Empresas;
    using Ralrolio.Evolution.Domain.Entities.Clientes;
    using Ralrolio.Evolution.Domain.Entities.Empresas;
    using Ralrolio.Evolution.Domain.Factories.Clientes;
    using Ralrolio.Evolution.Domain.Validation;
    using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes;
    using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
    using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
    #endregion

    public class ClasificadorLibreClienteService : BaseService<ClasificadorLibreCliente, ClasificadorLibreClienteDto>,
        IClasificadorLibreClienteService
    {
        public ClasificadorLibreClienteService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            this.RepositoryFactoryString = repositoryFactoryString;
        }

        public Boolean TieneReferenciasAsociadas(ClasificadorLibreClienteDto dto)
        {
            // Counts the ClienteDatos whose ClasificadorLibre Id equals the DTO's Id; a single
            // match already gives usos = 1 and true, while zero matches give false.
            Int32 usos = (from c in RepositoryFactory.GetAll<ClienteDatos>() where c.ClasificadorLibre.Id == dto.Id select c).Count();

            return (usos > 0);
        }

        public IList<ClasificadorLibreClienteDto> GetAllClasificadorLibreClienteByEmpresa(EmpresaDto empresa)
        {
            DirectSpecification<ClasificadorLibreCliente> dSClasificadorLibreCliente = new DirectSpecification<ClasificadorLibreCliente>(x => x.Empresa.Id == empresa.Id);
            // The specification filters on the company's Id; ToList materialises the matches
            // before the TypeAdapter projects them to DTOs.
            return RepositoryFactory.GetAllMatching<ClasificadorLibreCliente>(dSClasificadorLibreCliente).ToList().ProjectedAsCollection<ClasificadorLibreClienteDto>(this.TypeAdapter);
        }
        #region Properties

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString { get; set; }

        #endregion

        public override ClasificadorLibreClienteDto Clone(int entityId)
        {
            var entityBase = RepositoryFactory.GetById<ClasificadorLibreCliente>(entityId);
            var newEntity = ClasificadorLibreClienteFactory.CreateClasificadorLibreCliente();

            // The loaded entity is the copy source and the new factory instance is the target, so
            // the result is a separate entity.
            newEntity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(newEntity, entityBase, true);


            // The company is re-read from the repository by the source's Empresa Id before
            // SaveOrUpdate, so the persisted clone points to that loaded Empresa.
            newEntity.Empresa = RepositoryFactory.GetById<Empresa>(entityBase.Empresa.Id);
            RepositoryFactory.SaveOrUpdate(newEntity);

            return newEntity.ProjectedAs<ClasificadorLibreClienteDto>(TypeAdapter);
        }


        public override ClasificadorLibreCliente EntityFromDto(ClasificadorLibreClienteDto dto)
        {
            ClasificadorLibreCliente entityBase;

            // IsNew selects a fresh factory entity; otherwise the stored record is loaded by Id
            // and the DTO values are copied over it.
            if (dto.IsNew)
            {
                entityBase = ClasificadorLibreClienteFactory.CreateClasificadorLibreCliente();
            }
            else
            {
                entityBase = RepositoryFactory.GetById<ClasificadorLibreCliente>(dto.Id);
            }

            entityBase = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entityBase, dto, false);

            
            // Empresa comes from the repository by the DTO's company Id, not from the DTO itself;
            // the entity is returned without saving.
            entityBase.Empresa = RepositoryFactory.GetById<Empresa>(dto.Empresa.Id);

            return entityBase;
        }

        public override ClasificadorLibreClienteDto NewDto()
        {
            // Projecting a fresh factory entity gives new DTOs the factory's starting values.
            return ClasificadorLibreClienteFactory.CreateClasificadorLibreCliente().ProjectedAs<ClasificadorLibreClienteDto>(TypeAdapter);
        }


        protected override bool Validate(ClasificadorLibreCliente entity)
        {
            var result = new ClasificadorLibreClienteValidator().Validate(entity);
            // A null validator result is treated as a failure; only a non-null result with IsValid
            // true passes.
            return result != null && result.IsValid;
        }

        protected override string CrudPermission
        {
            // Fixed key for write operations, with ReadPermission giving the separate read key.
            get { return "CrudClasificadorLibreCliente"; }
        }

        protected override string ReadPermission
        {
            get { return "AccesoClasificadorLibreCliente"; }
        }
    }
}
