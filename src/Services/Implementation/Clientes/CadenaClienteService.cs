/*
 * Manages CadenaCliente records: builds entities from DTOs, lists one company's records, clones a
 * record and reports whether any ClienteDatos still references one. EntityFromDto and Clone take
 * an entity from the factory or the repository, copy values onto it with
 * DtoEntityPropertyReplicator, then reload Empresa by Id; only Clone saves.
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

    public class CadenaClienteService : BaseService<CadenaCliente, CadenaClienteDto>,
        ICadenaClienteService
    {
        public CadenaClienteService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            this.RepositoryFactoryString = repositoryFactoryString;
        }

        public Boolean TieneReferenciasAsociadas(CadenaClienteDto dto)
        {
            // Counts the ClienteDatos whose Cadena Id matches the DTO's Id: three such clients
            // give usos = 3 and true, none gives 0 and false.
            Int32 usos = (from c in RepositoryFactory.GetAll<ClienteDatos>() where c.Cadena.Id == dto.Id select c).Count();

            return (usos > 0);
        }

        public IList<CadenaClienteDto> GetAllCadenaClienteByEmpresa(EmpresaDto empresa)
        {
            DirectSpecification<CadenaCliente> dSCadenaCliente = new DirectSpecification<CadenaCliente>(x => x.Empresa.Id == empresa.Id);
            // ToList runs the company filter before each entity is projected to a DTO through the
            // TypeAdapter.
            return RepositoryFactory.GetAllMatching<CadenaCliente>(dSCadenaCliente).ToList().ProjectedAsCollection<CadenaClienteDto>(this.TypeAdapter);
        }
        #region Properties

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString { get; set; }

        #endregion

        public override CadenaClienteDto Clone(int entityId)
        {
            var entityBase = RepositoryFactory.GetById<CadenaCliente>(entityId);
            var newEntity = CadenaClienteFactory.CreateCadenaCliente();

            // Values go onto a fresh factory instance, so the copy is a distinct entity from the
            // one loaded.
            newEntity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(newEntity, entityBase, true);


            // Empresa is reloaded by the source's company Id and set before SaveOrUpdate, so the
            // saved copy carries that company.
            newEntity.Empresa = RepositoryFactory.GetById<Empresa>(entityBase.Empresa.Id);
            RepositoryFactory.SaveOrUpdate(newEntity);

            return newEntity.ProjectedAs<CadenaClienteDto>(TypeAdapter);
        }


        public override CadenaCliente EntityFromDto(CadenaClienteDto dto)
        {
            CadenaCliente entityBase;

            // New DTOs start from a factory entity; existing ones load the stored record so the
            // copied values overwrite it.
            if (dto.IsNew)
            {
                entityBase = CadenaClienteFactory.CreateCadenaCliente();
            }
            else
            {
                entityBase = RepositoryFactory.GetById<CadenaCliente>(dto.Id);
            }

            entityBase = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entityBase, dto, false);

            
            // The DTO's company is swapped for the Empresa loaded by its Id; nothing is saved
            // here, the caller gets an unsaved entity.
            entityBase.Empresa = RepositoryFactory.GetById<Empresa>(dto.Empresa.Id);

            return entityBase;
        }

        public override CadenaClienteDto NewDto()
        {
            // A fresh factory entity is projected, so new DTOs start with the factory's defaults.
            return CadenaClienteFactory.CreateCadenaCliente().ProjectedAs<CadenaClienteDto>(TypeAdapter);
        }


        protected override bool Validate(CadenaCliente entity)
        {
            var result = new CadenaClienteValidator().Validate(entity);
            // A null result counts as invalid, so the entity passes only when a result exists and
            // IsValid is true.
            return result != null && result.IsValid;
        }

        protected override string CrudPermission
        {
            get { return "CrudCadenaCliente"; }
        }

        protected override string ReadPermission
        {
            get { return "AccesoCadenaCliente"; }
        }
    }
}
