/*
 * Manages stock movement records and keeps warehouse stock in step with them through
 * ICalculoStockService. EntityFromDto is the central path: for an existing movement it first
 * undoes the stored movement's effect with the old values, then copies the DTO, reloads the
 * referenced entities by id, and books the new values. Codes "1", "2" and "3" book into the
 * destination, out of the origin, and from origin to destination. The other members create, clone
 * and validate movements, compute the next per-company code, and load the lookup lists for
 * articles, warehouses, packages and movement types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Application.Dto;
using Ralrolio.Core.Domain;
using Ralrolio.Core.Domain.Specification;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Articulos;
using Ralrolio.Evolution.Domain.Factories.Facturacion.Articulos;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Ofertas;
using Ralrolio.Evolution.Domain.Validation.Facturacion.Articulos;

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas
{
    public class MovimientoStockService : BaseService<MovimientoStock, MovimientoStockDto, MovimientoStockListDto>,
        IMovimientoStockService
    {
        /// <summary>
        /// The stock service is kept so that EntityFromDto can book and reverse quantities.
        /// </summary>
        public MovimientoStockService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, ICalculoStockService calculoStockService)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            CalculoStockService = calculoStockService;
        }

        private ICalculoStockService _calculoStockService;

        /// <summary>
        /// The setter is public, so callers can replace the stock service after construction.
        /// </summary>
        public ICalculoStockService CalculoStockService
        {
            get { return _calculoStockService; }
            set { _calculoStockService = value;  }
        }

        /// <summary>
        /// Builds a blank movement from the factory and preselects the movement type stored with id
        /// 3.
        /// </summary>
        public override MovimientoStockDto NewDto()
        {
            MovimientoStockDto dto = MovimientoStockFactory.CreateMovimientoStock().ProjectedAs<MovimientoStockDto>(TypeAdapter);

            dto.Tipo = RepositoryFactory.GetById<TipoMovimientoStock>(3).ProjectedAs<TipoMovimientoStockDto>(TypeAdapter);

            return dto;
        }

        /// <summary>
        /// Creates the entity for a new DTO, or loads the stored one for an edit. Stock is booked
        /// with the DTO's type, while the reversal uses the stored type, so changing the type also
        /// moves the stock between warehouses correctly.
        /// </summary>
        public override MovimientoStock EntityFromDto(MovimientoStockDto dto)
        {
            MovimientoStock entityToUpdate;

            if (dto.IsNew)
            {
                entityToUpdate = MovimientoStockFactory.CreateMovimientoStock();
            }
            else
            {
                entityToUpdate = RepositoryFactory.GetById<MovimientoStock>(dto.Id);

                // The reversal must run before the DTO values are copied below. It mirrors the
                // booking further down, with each entry and exit swapped, and uses the stored
                // article, warehouses, quantity and price. If it ran after the copy, it would
                // reverse the new values rather than the old ones.
                if (entityToUpdate.Tipo.Codigo.CompareTo("1") == 0)
                {
                    CalculoStockService.SalidaDeStock(entityToUpdate.Articulo, entityToUpdate.AlmacenDestino, entityToUpdate.Cantidad, entityToUpdate.Precio);
                }
                else if (entityToUpdate.Tipo.Codigo.CompareTo("2") == 0)
                {
                    CalculoStockService.EntradaDeStock(entityToUpdate.Articulo, entityToUpdate.AlmacenOrigen, entityToUpdate.Cantidad, entityToUpdate.Precio);
                }
                else if (entityToUpdate.Tipo.Codigo.CompareTo("3") == 0)
                {
                    CalculoStockService.EntradaDeStock(entityToUpdate.Articulo, entityToUpdate.AlmacenOrigen, entityToUpdate.Cantidad, entityToUpdate.Precio);
                    CalculoStockService.SalidaDeStock(entityToUpdate.Articulo, entityToUpdate.AlmacenDestino, entityToUpdate.Cantidad, entityToUpdate.Precio);
                }
            }

            entityToUpdate = entityToUpdate.CopyPropertyValuesFromDto(dto, false);

            // Each reference is reloaded by id from the repository rather than taken from the DTO.
            // A null reference in the DTO clears the association on the entity.
            entityToUpdate.Empresa = dto.Empresa != null ? RepositoryFactory.GetById<Empresa>(dto.Empresa.Id) : null;
            entityToUpdate.Tipo = dto.Tipo != null ? RepositoryFactory.GetById<TipoMovimientoStock>(dto.Tipo.Id) : null;
            entityToUpdate.AlmacenOrigen = dto.AlmacenOrigen != null ? RepositoryFactory.GetById<Almacen>(dto.AlmacenOrigen.Id) : null;
            entityToUpdate.AlmacenDestino = dto.AlmacenDestino != null ? RepositoryFactory.GetById<Almacen>(dto.AlmacenDestino.Id) : null;
            entityToUpdate.Articulo = dto.Articulo != null ? RepositoryFactory.GetById<Articulo>(dto.Articulo.Id) : null;


            // The new values are applied after the old ones were reversed. For example, editing a
            // type "1" movement from 10 to 12 units leaves the destination 2 units higher in
            // total. A DTO with no type books nothing here and is refused by the validator.
            if (dto.Tipo?.Codigo.CompareTo("1") == 0)
            {
                CalculoStockService.EntradaDeStock(entityToUpdate.Articulo, entityToUpdate.AlmacenDestino, entityToUpdate.Cantidad, entityToUpdate.Precio);
            }
            else if (dto.Tipo?.Codigo.CompareTo("2") == 0)
            {
                CalculoStockService.SalidaDeStock(entityToUpdate.Articulo, entityToUpdate.AlmacenOrigen, entityToUpdate.Cantidad, entityToUpdate.Precio);
            }
            else if (dto.Tipo?.Codigo.CompareTo("3") == 0)
            {
                CalculoStockService.SalidaDeStock(entityToUpdate.Articulo, entityToUpdate.AlmacenOrigen, entityToUpdate.Cantidad, entityToUpdate.Precio);
                CalculoStockService.EntradaDeStock(entityToUpdate.Articulo, entityToUpdate.AlmacenDestino, entityToUpdate.Cantidad, entityToUpdate.Precio);
            }
            return entityToUpdate;
        }

        /// <summary>
        /// Returns a DTO of an unsaved copy of the stored movement. No stock is booked here,
        /// because that only happens when the copy is saved through EntityFromDto.
        /// </summary>
        public override MovimientoStockDto Clone(Int32 entityId)
        {
            MovimientoStock original = RepositoryFactory.GetById<MovimientoStock>(entityId);

            MovimientoStock clone = MovimientoStockFactory.CreateMovimientoStock(original.Empresa);
            
            // The references are set again below so that the clone points to the same stored
            // company, type, warehouses and article as the original.
            clone = clone.CopyPropertyValuesFromDto(original, true);

            clone.Empresa = original.Empresa;
            clone.Tipo = original.Tipo;
            clone.AlmacenOrigen = original.AlmacenOrigen;
            clone.AlmacenDestino = original.AlmacenDestino;
            clone.Articulo = original.Articulo;

            return clone.ProjectedAs<MovimientoStockDto>(TypeAdapter);
        }

        /// <summary>
        /// A null validation result counts as invalid.
        /// </summary>
        protected override Boolean Validate(MovimientoStock entity)
        {
            var validationResult = (new MovimientoStockValidator()).Validate(entity);

            return (validationResult != null) ? validationResult.IsValid : false;
        }

        /// <summary>
        /// Returns one more than the highest numeric code among the company's movements. Codes that
        /// do not parse as integers are skipped. For example, the codes "4", "A7" and "12" give 13,
        /// and a company with no movements gets 1.
        /// </summary>
        public Int32 GetNextCodigo(EmpresaDto empresa)
        {
            var movimientosStockSpecification = new DirectSpecification<MovimientoStock>(x => x.Empresa.Id == empresa.Id);
            var movimientosStock = RepositoryFactory.GetAllMatching(movimientosStockSpecification).Select(x => x.Codigo).ToList();

            Int32 intCodigo;

            Int32 maxCodigo = 0;

            if (movimientosStock != null && movimientosStock.Count >= 0)
            {
                foreach (var codigo in movimientosStock)
                    if (Int32.TryParse(codigo, out intCodigo))
                        maxCodigo = (maxCodigo > intCodigo) ? maxCodigo : intCodigo;
            }

            return maxCodigo + 1;
        }

        /// <summary>
        /// Loads every movement of the company and projects each one to its list DTO one at a time.
        /// </summary>
        public IList<MovimientoStockListDto> GetAllMovimientosStockByEmpresa(EmpresaDto Empresa)
        {
            var movimientosStockSpecification = new DirectSpecification<MovimientoStock>(x => x.Empresa.Id == Empresa.Id);
            var movimientosStock = RepositoryFactory.GetAllMatching(movimientosStockSpecification).ToList();

            var listDtos = new List<MovimientoStockListDto>();

            foreach (var movimientoStock in movimientosStock)
            {
                var dto = movimientoStock.ProjectedAs<MovimientoStockListDto>();
                listDtos.Add(dto);
            }

            return listDtos;

        }

        public IList<ArticuloDto> GetArticulos(EmpresaDto empresa)
        {
            // Only articles flagged as inventoriable are offered, since these are the ones whose
            // stock is tracked.
            var articulosSpecification = new DirectSpecification<Articulo>(x => x.Empresa.Id == empresa.Id && x.Inventariable == true);
            var articulos = RepositoryFactory.GetAllMatching(articulosSpecification).ProjectedAsCollection<Articulo, ArticuloDto>();
            return articulos;
        }

        /// <summary>
        /// Collects the package collections of the warehouse whose id matches and flattens them
        /// into a single list. An unknown id yields an empty list.
        /// </summary>
        public IList<PaqueteArticuloDto> GetPaqueteArticulos(AlmacenDto almacenDto)
        {
            var existentes =  RepositoryFactory.GetAll<Almacen>().Where(c => (c.Id == almacenDto.Id)).Select(c => c.PaquetesArticulos).ToList();
            var nuevosPaquete = new List<PaqueteArticulo>();

            foreach (var paquetes in existentes)
            {
                foreach (var paquete in paquetes)
                {
                    nuevosPaquete.Add(paquete);
                }
            }

            var paqueteDevolver = nuevosPaquete.ProjectedAsCollection<PaqueteArticulo, PaqueteArticuloDto>(TypeAdapter);
            return paqueteDevolver;
        }

        public IList<AlmacenDto> GetAlmacenes(EmpresaDto empresa)
        {
            // Restricts the warehouses to those owned by the given company.
            var almacenesEspecification = new DirectSpecification<Almacen>(x => x.Empresa.Id == empresa.Id);
            var almacenes = RepositoryFactory.GetAllMatching(almacenesEspecification).ProjectedAsCollection<Almacen, AlmacenDto>();
            return almacenes;
        }

        /// <summary>
        /// Returns every movement type with no company filter.
        /// </summary>
        public IList<TipoMovimientoStockDto> GetTiposMovimientoStock()
        {
            return RepositoryFactory.GetAll<TipoMovimientoStock>().ProjectedAsCollection<TipoMovimientoStock, TipoMovimientoStockDto>();
        }
    }
}
