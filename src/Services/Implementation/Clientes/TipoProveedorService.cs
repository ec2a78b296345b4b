/*
 * Application service for TipoProveedor records, built on BaseService, which supplies the
 * repository factory, type adapter, authorization manager and duplicate checker. It turns DTOs
 * into entities and back, clones a stored record, lists records per Empresa and reports whether
 * any Proveedor still refers to one. Clone and EntityFromDto both reload the Empresa by id from
 * the repository before the entity is saved or returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Application.Exceptions;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain.Exceptions;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes;
using Ralrolio.Evolution.Domain.Factories.Clientes;
using Ralrolio.Core.Domain.Entities;
using Ralrolio.Evolution.Domain.Validation;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes
{
    public class TipoProveedorService : BaseService<TipoProveedor, TipoProveedorDto>, ITipoProveedorService
    {
        public TipoProveedorService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            RepositoryFactoryString = repositoryFactoryString;
        }

        public bool TieneReferenciasAsociadas(TipoProveedorDto dto)
        {
            // Counts Proveedor rows whose TipoProveedor id equals dto.Id, so one or more
            // references give true and none gives false.
            return RepositoryFactory.GetAll<Proveedor>().Where(c => c.TipoProveedor.Id == dto.Id).Count() > 0;
        }

        public IList<TipoProveedorDto> GetAllTipoProveedorByEmpresa(EmpresaDto empresa)
        {
            DirectSpecification<TipoProveedor> spec = new DirectSpecification<TipoProveedor>(x => x.Empresa.Id == empresa.Id);
            // The matching entities are materialized with ToList before each one is projected to a
            // DTO through the type adapter.
            return RepositoryFactory.GetAllMatching(spec).ToList().ProjectedAsCollection<TipoProveedor, TipoProveedorDto>(TypeAdapter);
        }

        private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString { get; set; }

        #region BaseService Implementation
        public override TipoProveedorDto Clone(int entityId)
        {
            TipoProveedor tipoProveedor = RepositoryFactory.GetById<TipoProveedor>(entityId);

            TipoProveedor newTipoProveedor = TipoProveedorFactory.CreateTipoProveedor();
            // Property values are copied from the stored entity onto a fresh factory instance, so
            // the new record starts from the same data but is a separate object.
            newTipoProveedor = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto<TipoProveedor, TipoProveedor>(newTipoProveedor, tipoProveedor, true);
            // The Empresa is loaded again by id, so the copy refers to the repository's instance
            // rather than to the reference the replicator copied.
            newTipoProveedor.Empresa = RepositoryFactory.GetById<Evolution.Domain.Entities.Empresas.Empresa>(tipoProveedor.Empresa.Id);
            
            // The copy is saved before projection, so the returned DTO reflects its state after
            // saving.
            RepositoryFactory.SaveOrUpdate(newTipoProveedor);

            return newTipoProveedor.ProjectedAs<TipoProveedorDto>(TypeAdapter);
        }

        public override TipoProveedor EntityFromDto(TipoProveedorDto dto)
        {
            TipoProveedor entity;

            // A new DTO gets a factory entity, while a DTO with Id 7 loads stored entity 7, whose
            // values are then overwritten from the DTO.
            if (dto.IsNew)
                entity = TipoProveedorFactory.CreateTipoProveedor();
            else
                entity = RepositoryFactory.GetById<TipoProveedor>(dto.Id);

            entity = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto<TipoProveedor, TipoProveedorDto>(entity, dto, false);
            // dto.Empresa must not be null, because its Id is read here.
            entity.Empresa = RepositoryFactory.GetById<Evolution.Domain.Entities.Empresas.Empresa>(dto.Empresa.Id);

            return entity;
        }

        public override TipoProveedorDto NewDto()
        {
            return TipoProveedorFactory.CreateTipoProveedor().ProjectedAs<TipoProveedorDto>(TypeAdapter);
        }

        protected override bool Validate(TipoProveedor entity)
        {
            var result = new TipoProveedorValidator().Validate(entity);

            // A null validation result counts as invalid.
            return result != null && result.IsValid;
        }

        protected override string CrudPermission
        {
            get
            {
                // Permission name used by the base service for create, update and delete checks.
                return "CrudTipoProveedor";
            }
        }

        protected override string ReadPermission
        {
            get
            {
                // Permission name used by the base service for read access checks.
                return "AccesoTipoProveedor";
            }
        }
        #endregion
    }
}
