using System.Collections.Generic;
using System.Linq;
using Ralrolio.Core.Application;
using Ralrolio.Core.Application.Authorization.Interfaces;
using Ralrolio.Core.Domain;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Compras;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Services.Interfaces.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Compras;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Application.Services.Implementation.Facturacion.Compras
{
    /// <summary>
    /// Base of the purchase order, receipt and invoice services: maps the shared header, lines
    /// and notes from a dto, copies one document into another and removes a document's lines
    /// and notes.
    /// </summary>
    public abstract class CicloCompraService<TEntity, TDto, TListDto> : BaseService<TEntity, TDto, TListDto>, ICicloCompraService<TDto, TListDto>
        where TEntity : CicloCompra
        where TDto : CicloCompraDto
    {
        protected CicloCompraService(IRepositoryFactory repositoryFactory, ITypeAdapter typeAdapter, IAuthorizationManager authorizationManager, IEntityDuplicateChecker duplicateChecker, ICalculoStockService calculoStockService)
            : base(repositoryFactory, typeAdapter, authorizationManager, duplicateChecker)
        {
            CalculoStockService = calculoStockService;
        }

        protected ICalculoStockService CalculoStockService { get; private set; }

        public abstract IList<EstadoCicloCompraDto> GetEstados();

        public abstract IList<TipoNotaDto> GetTiposNota(EmpresaDto empresa);

        public abstract IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa);

        public abstract MonedaDto GetMonedaPorDefecto(EmpresaDto empresa);

        public abstract int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie);

        public void DeleteReferencias(int id)
        {
            TEntity entity = RepositoryFactory.GetById<TEntity>(id);
            if (entity == null)
            {
                return;
            }
            foreach (LineaCicloCompra linea in entity.Lineas.ToList())
            {
                RepositoryFactory.Delete<LineaCicloCompra>(linea.Id);
            }
            foreach (Nota nota in entity.Notas.ToList())
            {
                RepositoryFactory.Delete<Nota>(nota.Id);
            }
            entity.Lineas.Clear();
            entity.Notas.Clear();
        }

        /// <summary>
        /// Loads the header references by id (a null dto reference clears it) and rebuilds the
        /// lines and notes from the dto. A line or note that keeps its id is updated in place, so
        /// its stored values can be read before this runs.
        /// </summary>
        protected TEntity EntityCicloCompraFromDto(TEntity entity, TDto dto)
        {
            entity.Empresa = dto.Empresa == null ? null : RepositoryFactory.GetById<Empresa>(dto.Empresa.Id);
            entity.SerieComercial = dto.SerieComercial == null ? null : RepositoryFactory.GetById<SerieComercial>(dto.SerieComercial.Id);
            entity.Proveedor = dto.Proveedor == null ? null : RepositoryFactory.GetById<Proveedor>(dto.Proveedor.Id);
            entity.AlmacenDestino = dto.AlmacenDestino == null ? null : RepositoryFactory.GetById<Almacen>(dto.AlmacenDestino.Id);
            entity.Moneda = dto.Moneda == null ? null : RepositoryFactory.GetById<Moneda>(dto.Moneda.Id);

            List<LineaCicloCompra> lineas = entity.Lineas.ToList();
            entity.Lineas.Clear();
            foreach (LineaCicloCompraDto lineaDto in dto.Lineas ?? Enumerable.Empty<LineaCicloCompraDto>())
            {
                LineaCicloCompra linea = (lineaDto.IsNew ? null : lineas.FirstOrDefault(l => l.Id == lineaDto.Id)) ?? new LineaCicloCompra();
                linea.CopyPropertyValuesFromDto(lineaDto, true);
                linea.Articulo = lineaDto.Articulo == null ? null : RepositoryFactory.GetById<Articulo>(lineaDto.Articulo.Id);
                linea.Almacen = lineaDto.Almacen == null ? null : RepositoryFactory.GetById<Almacen>(lineaDto.Almacen.Id);
                entity.Lineas.Add(linea);
            }

            List<Nota> notas = entity.Notas.ToList();
            entity.Notas.Clear();
            foreach (NotaDto notaDto in dto.Notas ?? Enumerable.Empty<NotaDto>())
            {
                Nota nota = (notaDto.IsNew ? null : notas.FirstOrDefault(n => n.Id == notaDto.Id)) ?? new Nota();
                nota.Contenido = notaDto.Contenido;
                nota.Tipo = notaDto.Tipo == null ? null : RepositoryFactory.GetById<TipoNota>(notaDto.Tipo.Id);
                entity.Notas.Add(nota);
            }
            return entity;
        }

        /// <summary>
        /// Fills the fresh target from the source, which may be another kind of purchase document:
        /// the header values (not the id), company, supplier, series, warehouse and currency, and
        /// new copies of the lines and notes. The state is left to the caller.
        /// </summary>
        protected CicloCompra CopiarCicloCompra(CicloCompra target, CicloCompra source)
        {
            target.CopyPropertyValuesFromDto(source, true);
            target.Empresa = source.Empresa;
            target.Proveedor = source.Proveedor;
            target.SerieComercial = source.SerieComercial;
            target.AlmacenDestino = source.AlmacenDestino;
            target.Moneda = source.Moneda;
            foreach (LineaCicloCompra linea in source.Lineas)
            {
                LineaCicloCompra copia = new LineaCicloCompra().CopyPropertyValuesFromDto(linea, true);
                copia.Articulo = linea.Articulo;
                copia.Almacen = linea.Almacen;
                target.Lineas.Add(copia);
            }
            foreach (Nota nota in source.Notas)
            {
                target.Notas.Add(new Nota { Contenido = nota.Contenido, Tipo = nota.Tipo });
            }
            return target;
        }
    }
}
