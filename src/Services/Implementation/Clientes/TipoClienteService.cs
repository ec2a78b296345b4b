/*
 * Application service for TipoCliente records that extends the generic base service with a
 * company-filtered listing and a check for clients using a given type. Data access goes through
 * the inherited repository factory and DTO conversion through the inherited type adapter, while
 * TipoClienteFactory supplies fresh entities. Both EntityFromDto and Clone copy property values
 * with DtoEntityPropertyReplicator and then resolve Empresa by id through the repository.
 * Validation delegates to TipoClienteValidator, and fixed permission names distinguish read access
 * from CRUD access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Infraestructure.CrossCutting.Dependency;
using Ralrolio.Core.Infraestructure.CrossCutting.Scope;
using Ralrolio.Core.Infraestructure.Validation;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Clientes;
using Ralrolio.Evolution.Domain.Validation;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Clientes {
   public class TipoClienteService : Ralrolio.Core.Application.BaseService<Ralrolio.Evolution.Domain.Entities.Clientes.TipoCliente, Ralrolio.Evolution.Application.Dto.Clientes.TipoClienteDto>, Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Clientes.ITipoClienteService, Ralrolio.Core.Infraestructure.CrossCutting.Dependency.ITransientDependency, Ralrolio.Core.Infraestructure.CrossCutting.Scope.IDbContextScoped {
      /// <summary>
      /// Holds a repository factory keyed by string ids; the constructor stores it through the
      /// private RepositoryFactoryString property.
      /// </summary>
      private IRepositoryFactoryWithTypeId<string> repositoryFactoryString;
      /// <summary>
      /// Constructor base de implementación de un servicio de aplicación.
      /// </summary>
      /// <param name="repositoryFactory">Repositorio de datos</param>
      /// <param name="typeAdapter">Adaptador de entidades de dominio/dtos</param>
      /// <param name="authorizationManager">Administrador de autorizaciones</param>
      /// <param name="duplicateChecker">Verificador de entidades duplicadas</param>
      public TipoClienteService(Ralrolio.Core.Domain.IRepositoryFactory repositoryFactory, Ralrolio.Core.Domain.ITypeAdapter typeAdapter, Ralrolio.Core.Application.Authorization.Interfaces.IAuthorizationManager authorizationManager, Ralrolio.Core.Domain.IEntityDuplicateChecker duplicateChecker, Ralrolio.Core.Domain.IRepositoryFactoryWithTypeId<string> repositoryFactoryString)
         : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker) {
         this.RepositoryFactoryString = repositoryFactoryString;
      }

      /// <summary>
      /// Devuelve verdadero si el tipo de cliente tiene referencias asociadas
      /// </summary>
      /// <param name="dto">Tipo de cliente</param>
      public bool TieneReferenciasAsociadas(TipoClienteDto dto) {
         // Counts Cliente rows whose TipoCliente has the DTO's Id; one or more, say 5, returns
         // true, and zero returns false. Only dto.Id is consulted.
         int nTiposClienteConReferencias = this.RepositoryFactory.GetAll<Cliente>().Where(c=>c.TipoCliente.Id == dto.Id).Count();
         return nTiposClienteConReferencias > 0;
      }


      public IList<Ralrolio.Evolution.Application.Dto.Clientes.TipoClienteDto> GetAllTipoClienteByEmpresa(Ralrolio.Evolution.Application.Dto.Empresas.EmpresaDto empresa) {
         // Matches client types whose Empresa.Id equals the passed company's Id, reading nothing
         // else from the EmpresaDto.
         var specification = new DirectSpecification<TipoCliente>(x => x.Empresa.Id == empresa.Id);
         // Materializes the matching entities with ToList before projection; an empty result gives
         // an empty list.
         var entities = this.RepositoryFactory.GetAllMatching(specification).ToList();

         return entities.ProjectedAsCollection<Ralrolio.Evolution.Domain.Entities.Clientes.TipoCliente, Ralrolio.Evolution.Application.Dto.Clientes.TipoClienteDto>(this.TypeAdapter);
      }


      private IRepositoryFactoryWithTypeId<string> RepositoryFactoryString {
         get { return repositoryFactoryString; }
         set { repositoryFactoryString = value; }
      }


      #region Métodos estándar de un servicio

      /// <summary>
      /// Duplicates a stored client type: loads it, copies its property values onto a factory-built
      /// entity, and points the copy at the same company loaded by id. Saving happens before
      /// projection, so the returned DTO reflects the persisted clone.
      /// </summary>
      public override Ralrolio.Evolution.Application.Dto.Clientes.TipoClienteDto Clone(int entityId) {
         var original = this.RepositoryFactory.GetById<TipoCliente>(entityId);
         var clon = TipoClienteFactory.CreateTipoCliente();

         clon = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(clon, original, true);

         clon.Empresa = this.RepositoryFactory.GetById<Empresa>(original.Empresa.Id);

         this.RepositoryFactory.SaveOrUpdate(clon);

         return clon.ProjectedAs<Ralrolio.Evolution.Application.Dto.Clientes.TipoClienteDto>(this.TypeAdapter);
      }

      public override Ralrolio.Evolution.Domain.Entities.Clientes.TipoCliente EntityFromDto(Ralrolio.Evolution.Application.Dto.Clientes.TipoClienteDto dto) {
         Ralrolio.Evolution.Domain.Entities.Clientes.TipoCliente entidad;
         // New DTOs start from a factory-built entity; existing ones reload the stored entity by
         // dto.Id so the copied values update that record.
         if(dto.IsNew)
            entidad = TipoClienteFactory.CreateTipoCliente();
         else
            entidad = this.RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Clientes.TipoCliente>(dto.Id);

         entidad = DtoEntityPropertyReplicator.CopyPropertyValuesFromDto(entidad, dto);

         // Empresa is resolved through the repository from dto.Empresa.Id rather than taken from
         // the DTO, so dto.Empresa must be non-null.
         entidad.Empresa = this.RepositoryFactory.GetById<Empresa>(dto.Empresa.Id);

         return entidad;
      }

      public override Ralrolio.Evolution.Application.Dto.Clientes.TipoClienteDto NewDto() {
         // The factory-built entity is projected without being saved, so the DTO shows the
         // factory's initial values.
         return TipoClienteFactory.CreateTipoCliente().ProjectedAs<Ralrolio.Evolution.Application.Dto.Clientes.TipoClienteDto>(this.TypeAdapter);
      }

      protected override bool Validate(Ralrolio.Evolution.Domain.Entities.Clientes.TipoCliente entity) {
         var validator = new TipoClienteValidator();
         var validationResults = validator.Validate(entity);

         // Returns false both when the validator gives no result and when the result reports
         // invalid.
         return validationResults != null && validationResults.IsValid;
      }

      /// <summary>
      /// Permission name reported for CRUD operations, kept separate from the read permission
      /// below.
      /// </summary>
      protected override string CrudPermission {
         get { return "CrudTipoCliente"; }
      }

      protected override string ReadPermission {
         get { return "AccesoTipoCliente"; }
      }

      #endregion
   }
}
