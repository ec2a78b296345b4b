/*
 * Maps companies between entity and dto on top of the shared base service. A blank dto comes from
 * the company factory, and a clone copies a stored company's values onto a fresh factory instance
 * and saves it. An incoming dto is applied either to a new company or to the stored one with its
 * id. Validation requires both a code and a name.
 */
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Services.Interfaces.Maestros;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Factories.Empresas;

namespace Ralrolio.Evolution.Application.Services.Implementation.Maestros
{
    /// <summary>
    /// Companies, the masters that own every other record.
    /// </summary>
    public class EmpresaService : BaseService<Empresa, EmpresaDto>, IEmpresaService
    {
        public EmpresaService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
        }

        public override EmpresaDto NewDto()
        {
            return EmpresaFactory.CreateEmpresa().ProjectedAs<EmpresaDto>(TypeAdapter);
        }

        public override EmpresaDto Clone(int entityId)
        {
            // The stored company with this id supplies the values, and a fresh factory-made
            // company receives them. That copy is saved and then returned as a dto.
            var clone = EmpresaFactory.CreateEmpresa().CopyPropertyValuesFromDto(RepositoryFactory.GetById<Empresa>(entityId), true);
            RepositoryFactory.SaveOrUpdate(clone);
            return clone.ProjectedAs<EmpresaDto>(TypeAdapter);
        }

        public override Empresa EntityFromDto(EmpresaDto dto)
        {
            // A new dto starts from a fresh factory company. Otherwise the stored company with the
            // dto's id is loaded and overwritten with the dto's values.
            var empresa = dto.IsNew ? EmpresaFactory.CreateEmpresa() : RepositoryFactory.GetById<Empresa>(dto.Id);
            return empresa.CopyPropertyValuesFromDto(dto);
        }

        protected override bool Validate(Empresa entity)
        {
            // Both Codigo and NombreEmpresa must be non-null and non-empty, but a value made only
            // of spaces still passes.
            return !string.IsNullOrEmpty(entity.Codigo) && !string.IsNullOrEmpty(entity.NombreEmpresa);
        }
    }
}
