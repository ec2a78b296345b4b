/*
 * Turns commercial invoices (FacturaComercial) into DTOs and back, and builds their defaults,
 * copies, deletions, next codes and filtered listings on top of the CicloOPFService base. Incoming
 * DTOs go through EntityFromDto, which picks a new or stored entity and reloads every referenced
 * object (state, line articles, warehouses, taxes, representatives, note types) by Id through
 * RepositoryFactory, so an entity never holds a DTO-built reference. Clone runs the other way: a
 * stored invoice is copied by CopiarFacturaComercial and projected back to a DTO with TypeAdapter.
 * RepositoryFactory and TypeAdapter come from the base class and are used by every method. Delete
 * must unlink delivery notes before the base delete runs.
 */
#region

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
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Facturacion.Ventas;
using Ralrolio.Evolution.Application.Dto.Maestros;
using Ralrolio.Evolution.Application.Services.Implementation.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Business.Interfaces;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Facturacion;
using Ralrolio.Evolution.Domain.Entities.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Entities.Maestros;
using Ralrolio.Evolution.Domain.Factories.Facturacion.Ventas;
using Ralrolio.Evolution.Domain.Factories.Maestros;
using Ralrolio.Evolution.Domain.Validation.Facturacion.Ventas;
using Ralrolio.Evolution.Facturacion.Application.Dto.Listados;
using Ralrolio.Evolution.Facturacion.Application.Services.Interfaces.Ofertas;

#endregion

namespace Ralrolio.Evolution.Facturacion.Application.Services.Implementation.Ofertas
{
	public class FacturaComercialService :
		CicloOPFService<FacturaComercial, FacturaComercialDto, FacturaComercialListDto>, IFacturaComercialService
	{
		public FacturaComercialService(
			IRepositoryFactory repositoryFactory,
			ITypeAdapter typeAdapter,
			IAuthorizationManager authorizationManager,
			IEntityDuplicateChecker duplicateChecker,
			ICalculoStockService calculoStockService) : base(
			repositoryFactory, typeAdapter, authorizationManager, duplicateChecker,calculoStockService)
		{
		}

		/// <summary>
		/// Permission name the base class uses for create, update and delete operations on
		/// invoices.
		/// </summary>
		protected override string CrudPermission
		{
			get { return "CrudFacturaComercial"; }
		}

		/// <summary>
		/// Permission name the base class uses for read access to invoices.
		/// </summary>
		protected override string ReadPermission
		{
			get { return "AccesoFacturaComercial"; }
		}

		/// <summary>
		/// Builds a blank invoice DTO from the factory, with the EstadoFactura whose Id is 1 and
		/// the offer date set to the local current time.
		/// </summary>
		public override FacturaComercialDto NewDto()
		{
			FacturaComercialDto dto = FacturaComercialFactory.CreateFacturaComercial().ProjectedAs<FacturaComercialDto>(TypeAdapter);

			dto.Estado = RepositoryFactory.GetById<EstadoFactura>(1).ProjectedAs<EstadoFacturaDto>(TypeAdapter);

			dto.FechaOferta = DateTime.Now;
			return dto;
		}

		/// <summary>
		/// A new DTO gets a factory-made entity; otherwise the stored invoice is loaded by Id and
		/// overwritten. The base maps the shared cycle fields before the invoice's own property
		/// values are copied, then Estado is reloaded by Id, and a null Estado clears it.
		/// </summary>
		public override FacturaComercial EntityFromDto(FacturaComercialDto dto)
		{
			var facturaComercial = dto.IsNew
				                    ? FacturaComercialFactory.CreateFacturaComercial()
				                    : RepositoryFactory.GetById<FacturaComercial>(dto.Id);

			facturaComercial = EntityCicloOPFFromDto(facturaComercial,dto);
			facturaComercial = facturaComercial.CopyPropertyValuesFromDto(dto);


			facturaComercial.Estado = dto.Estado == null
				                          ? null
				                          : RepositoryFactory.GetById<EstadoFactura>(dto.Estado.Id);

			// Lines are replaced as a whole: any line that is not in the DTO is removed.
			facturaComercial.Lineas.Clear();
			foreach (LineaFacturaDto lineaDto in dto.Lineas)
			{
				// Each line goes through LineaFacturaEntityFromDto, which either loads the stored
				// line by Id or creates a new one.
				var linea = LineaFacturaEntityFromDto(lineaDto);
				facturaComercial.Lineas.Add(linea);
			}
			return facturaComercial;
		}

		/// <summary>
		/// The copy is only projected to a DTO here. Nothing in this method saves it.
		/// </summary>
		public override FacturaComercialDto Clone(int entityId)
		{
			FacturaComercial entity = RepositoryFactory.GetById<FacturaComercial>(entityId);

			FacturaComercial result = CopiarFacturaComercial(entity);
			result.Empresa = entity.Empresa;

			return result.ProjectedAs<FacturaComercialDto>(TypeAdapter);
		}


		public override void Delete(int entityId)
		{
			// Delivery notes made into this invoice are unlinked and saved before the base delete,
			// so the removed invoice is not left referenced.
			var albaranes = RepositoryFactory.GetAllMatching(new DirectSpecification<AlbaranComercial>(x => x.Factura.Id == entityId)).ToList();
			foreach (var item in albaranes)
			{
				item.Factura = null;
				RepositoryFactory.SaveOrUpdate(item);
			}

			base.Delete(entityId);
		}

		/// <summary>
		/// A null validator result counts as invalid, the same as a result with errors.
		/// </summary>
		protected override bool Validate(FacturaComercial entity)
		{
			var validationResults = new FacturaComercialValidator().Validate(entity);
			return validationResults != null && validationResults.IsValid;
		}

		/// <summary>
		/// The cast requires a FacturaComercialDto. Any other CicloOPFDto throws
		/// InvalidCastException. The base computes the totals from the invoice lines.
		/// </summary>
		public override PieCicloOPFDto CalculatePie(CicloOPFDto dto)
		{
			return CalculatePie<LineaFacturaDto>(dto, ((FacturaComercialDto)dto).Lineas);
		}

		/// <summary>
		/// Returns a blank line DTO that callers fill in and add to an invoice's Lineas.
		/// </summary>
		public LineaFacturaDto NewLineaFactura()
		{
			return LineaFacturaFactory.CreateLineaFactura().ProjectedAs<LineaFacturaDto>(TypeAdapter);
		}

		/// <summary>
		/// Uses the Moneda of the first EmpresaFacturacion found for the company. When none is
		/// found, or it has no Moneda, it falls back to the Moneda with Id 1.
		/// </summary>
		public override MonedaDto GetMonedaPorDefecto(EmpresaDto empresa)
		{
			var spec = new DirectSpecification<global::Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion.EmpresaFacturacion>(
				x => (x.Empresa.Id==empresa.Id));

			var moneda= RepositoryFactory.GetAllMatching<global::Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion.EmpresaFacturacion>(spec).Select(c => c.Moneda).FirstOrDefault();

			return moneda != null ? moneda.ProjectedAs<MonedaDto>(TypeAdapter) : RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Maestros.Moneda>(1).ProjectedAs<MonedaDto>(TypeAdapter);
		}

		/// <summary>
		/// Tries three sources in turn and stops at the first that yields a series: the client's
		/// most recent offer (highest Id) that has a series, then the company's series flagged
		/// Predeterminada, then the company's most recent offer with a series. For example, if the
		/// client has offers 5 with series A and 9 with series B, the result is B. Returns null
		/// when all three fail or both arguments are null.
		/// </summary>
		public override SerieComercialDto GetSerieComercialByDefault(ClienteDto cliente,EmpresaDto empresa)
		{
			SerieComercial result = null;
			if (cliente != null)
			{
				var spec = new DirectSpecification<OfertaComercial>(x => x.Cliente.Id== cliente.Id && x.SerieComercial!=null);

				var res=RepositoryFactory.GetAllMatching(spec);

				var orderres=res.OrderByDescending(x => x.Id);

				// An empty match set leaves result null, which lets the company steps run.
				result = (orderres.Count( ) == 0 ? null : orderres.Select(x => x.SerieComercial).FirstOrDefault());

			}
			if ((result == null)&&(empresa!=null))
			{
				var spec = new DirectSpecification<global::Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion.EmpresaFacturacion>(x=>x.Empresa.Id == empresa.Id);

				var series = RepositoryFactory.GetAllMatching(spec).Select(c => c.SeriesComerciales).FirstOrDefault();

				// If no series is flagged Predeterminada, result stays null and the third step
				// runs.
				if(series!=null  &&	 series.Count>0)
				result=series.Where(x => x.Predeterminada).FirstOrDefault();

			}

			if ((result == null)&&(empresa!=null))
			{
				var spec = new DirectSpecification<OfertaComercial>(x => x.Empresa.Id 	== empresa.Id  && x.SerieComercial!=null);

				var res=RepositoryFactory.GetAllMatching(spec);

				var orderres=res.OrderByDescending(x => x.Id);

				result = (orderres.Count( ) == 0 ? null : orderres.Select(x => x.SerieComercial).FirstOrDefault());

			}

			return result==null ? null : result.ProjectedAs<SerieComercialDto>(TypeAdapter);
		}

		/// <summary>
		/// The next code is the largest numeric Codigo in the company and series, plus one. For
		/// example, codes "3", "12" and "A7" give 13, because "A7" does not parse and is skipped. A
		/// series with no invoices gives 1.
		/// </summary>
		public override int GetNextCodigo(EmpresaDto empresa, SerieComercialDto serie)
		{
			var spec = new DirectSpecification<FacturaComercial>(
				x => (x.Empresa.Id == empresa.Id) &&
				     (x.SerieComercial.Id == serie.Id));

			var codigos = RepositoryFactory.GetAllMatching(spec).Select(x => x.Codigo).ToList();

			int numero;
			int max = 0;
			// codigos is never null after ToList and Count >= 0 always holds, so the loop runs on
			// every result; with no invoices in the series it is skipped and max stays 0.
			if (codigos != null && codigos.Count >= 0)
			{
				foreach (string codigo in codigos)
					if (int.TryParse(codigo, out numero))
						max = max > numero ? max : numero;
			}
			return max+1;
		}

		/// <summary>
		/// Only note types flagged AplicarEnFactura are offered for invoices.
		/// </summary>
		public override IList<TipoNotaDto> GetTiposNota()
		{
			var spec =
				new DirectSpecification<TipoNota>(x => x.AplicarEnFactura);
			return RepositoryFactory.GetAllMatching(spec).ProjectedAsCollection<TipoNota, TipoNotaDto>();
		}

		/// <summary>
		/// Loads every invoice of the company into memory and projects each one separately into a
		/// list row.
		/// </summary>
		public IList<FacturaComercialListDto> GetAllFacturasComercialesByEmpresa(EmpresaDto Empresa)
		{

			var spec = new DirectSpecification<FacturaComercial>(x => (x.Empresa.Id == Empresa.Id));

			var facturas = RepositoryFactory.GetAllMatching(spec).ToList();

			var res = new List<FacturaComercialListDto>();

			foreach (FacturaComercial r in facturas)
			{
				FacturaComercialListDto resdto = r.ProjectedAs<FacturaComercialListDto>();
				res.Add(resdto);
			}
			return res;
			
		}

		/// <summary>
		/// Takes the series of the first EmpresaFacturacion for the company and keeps only those
		/// flagged Ventas. Returns an empty list, not null, when there is no such record.
		/// </summary>
		public override IList<SerieComercialDto> GetSeriesComerciales(EmpresaDto empresa)
		{
			var spec = new DirectSpecification<global::Ralrolio.Evolution.Facturacion.Domain.Entities.Facturacion.EmpresaFacturacion>(
					x => (x.Empresa.Id == empresa.Id));

			var series = RepositoryFactory.GetAllMatching(spec).Select(
					c => c.SeriesComerciales).FirstOrDefault();
			if (series == null) return new List<SerieComercialDto>();
			return series.Where(c=>c.Ventas).ProjectedAsCollection<SerieComercial,SerieComercialDto>();
			
		}

		/// <summary>
		/// Returns every invoice state, with no filter.
		/// </summary>
		public IList<EstadoFacturaDto> GetEstados()
		{
			return RepositoryFactory.GetAll<EstadoFactura>().ProjectedAsCollection<EstadoFactura, EstadoFacturaDto>();
		}

		/// <summary>
		/// Returns every order of the client, from any company.
		/// </summary>
		public IList<PedidoComercialDto> GetPedidosPorCliente(ClienteDto cliente)
		{
			var spec = new DirectSpecification<PedidoComercial>(
				x => x.Cliente.Id == cliente.Id);

			return RepositoryFactory.GetAllMatching(spec).ProjectedAsCollection<PedidoComercial,PedidoComercialDto>();
		}
		
		/// <summary>
		/// The company filter always applies. numeroFactura filters only when it is not empty, and
		/// then it must equal Codigo exactly. The date bounds are inclusive and apply only to
		/// invoices that have FechaEntregaFactura, so an invoice without that date passes any
		/// range.
		/// </summary>
		public IList<FacturaComercialListadoDto> GetListadoFacturasComerciales(EmpresaDto empresa, ClienteDto cliente, SerieComercialDto serie, EstadoFacturaDto estado,string numeroFactura, DateTime fechaFacturaDesde, DateTime fechaFacturaHasta)
		{
			var lstListado=new List<FacturaComercialListadoDto>();

			var spec = new DirectSpecification<FacturaComercial>(
				item => (item.Empresa.Id == empresa.Id) 
				&& (string.IsNullOrEmpty(numeroFactura) || item.Codigo.CompareTo(numeroFactura) == 0)
				&&((!item.FechaEntregaFactura.HasValue) || item.FechaEntregaFactura.Value >= fechaFacturaDesde)
				&&((!item.FechaEntregaFactura.HasValue) || item.FechaEntregaFactura <= fechaFacturaHasta));

			var query=RepositoryFactory.GetAllMatching(spec);

			// Client, series and state filters are added only when that argument is non-null. A
			// null argument leaves that field unfiltered.
			if (cliente != null)
			{
				query = query.Where(item => (item.Cliente.Id == cliente.Id));
			}

			if (serie != null)
			{
				query = query.Where(item => (item.SerieComercial.Id == serie.Id));
			}

			if (estado != null)
			{
				query = query.Where(item => (item.Estado.Id == estado.Id));
			}

			// The query runs here. Everything after this works on the loaded entities in memory.
			var lst=query.ToList();

			foreach (FacturaComercial item in lst)
			{
				var dto = new FacturaComercialListadoDto();

					dto.Codigo = item.Codigo;
					// Cliente is dereferenced without a null check, so every listed invoice needs
					// one. A missing SerieComercial becomes an empty string.
					dto.Cliente = string.Format("{0} - {1}", item.Cliente.Codigo, item.Cliente.Nombre);
				    dto.SerieComercial = item.SerieComercial == null ? string.Empty : item.SerieComercial.Serie;
					dto.Lineas=new List<LineaFacturaComercialListadoDto>();

					// A missing Articulo or AlmacenSalida becomes an empty string.
					foreach (LineaFactura lin in item.Lineas)
				dto.Lineas.Add (new LineaFacturaComercialListadoDto
				{
					Articulo =lin.Articulo==null ? string.Empty : string.Format("{0} - {1}", lin.Articulo.Id, lin.DescripcionArticulo),
					Almacen=lin.AlmacenSalida==null ? string.Empty : lin.AlmacenSalida.Nombre,
					Cantidad=lin.Cantidad,
					FechaEntrega = lin.FechaEntregaOfertada,
					Importe=lin.Importe,
					Precio=lin.Precio
				});

				lstListado.Add(dto);
			}
			return lstListado;
		}

		/// <summary>
		/// Header references such as Empresa, Cliente and the representatives are shared with the
		/// source, not reloaded. Notes are rebuilt as new Nota objects through CopiarNota. What the
		/// true flag passed to CopyPropertyValuesFromDto changes is decided outside this code.
		/// </summary>
		private FacturaComercial CopiarFacturaComercial(FacturaComercial baseEntity)
		{
			FacturaComercial result = FacturaComercialFactory.CreateFacturaComercial();
			result = result.CopyPropertyValuesFromDto(baseEntity, true);

			result.Empresa = baseEntity.Empresa;
			result.SerieComercial = baseEntity.SerieComercial;
			result.Cliente = baseEntity.Cliente;
			result.Idioma = baseEntity.Idioma;
			result.Moneda = baseEntity.Moneda;
			result.FormaPago = baseEntity.FormaPago;
			result.TipoEfecto = baseEntity.TipoEfecto;
			result.TarifaPrecios = baseEntity.TarifaPrecios;
			result.TarifaDescuentos = baseEntity.TarifaDescuentos;
			result.ViaEnvio = baseEntity.ViaEnvio;
			result.Representante1 = baseEntity.Representante1;
			result.Representante2 = baseEntity.Representante2;
			result.Representante3 = baseEntity.Representante3;
			result.AlmacenOrigen = baseEntity.AlmacenOrigen;
			result.DomicilioDestino = baseEntity.DomicilioDestino;


			foreach (Nota n in baseEntity.Notas)
			{
				result.Notas.Add(CopiarNota(n));
			}

			result.Estado = baseEntity.Estado;

			// Copied lines are new entities with the line's values, article and warehouse, new
			// copies of its notes, and its representatives, Estado, IVA and IGIC reloaded by Id.
			foreach (LineaFactura l in baseEntity.Lineas)
			{
				LineaFactura lf=LineaFacturaFactory.CreateLineaFactura();
				lf = lf.CopyPropertyValuesFromDto(l, true);
				lf.Articulo = l.Articulo;
				lf.AlmacenSalida = l.AlmacenSalida;
				foreach (Nota n in l.Notas)
				{
					lf.Notas.Add(CopiarNota(n));
				}
				lf.Representante1 = l.Representante1 == null ? null : RepositoryFactory.GetById<RepresentanteComercial>(l.Representante1.Id);
				lf.Representante2 = l.Representante2 == null ? null : RepositoryFactory.GetById<RepresentanteComercial>(l.Representante2.Id);
				lf.Representante3 = l.Representante3 == null ? null : RepositoryFactory.GetById<RepresentanteComercial>(l.Representante3.Id);
				lf.Estado = l.Estado == null ? null : RepositoryFactory.GetById<EstadoLineaFactura>(l.Estado.Id);
				lf.IVA = l.IVA == null ? null : RepositoryFactory.GetById<IVA>(l.IVA.Id);
				lf.IGIC = l.IGIC == null ? null : RepositoryFactory.GetById<IGIC>(l.IGIC.Id);
				result.Lineas.Add(lf);
			}
			return result;
		}

		/// <summary>
		/// The copy keeps only Contenido and a Tipo reloaded by Id. Any other note value is left at
		/// the factory's default.
		/// </summary>
		private Nota CopiarNota(Nota n)
		{
			var note = NotaFactory.CreateNota();
			note.Tipo = n.Tipo == null ? null : RepositoryFactory.GetById<TipoNota>(n.Tipo.Id);
			note.Contenido = n.Contenido;
			return note;
		}

		/// <summary>
		/// Mirrors EntityFromDto for one line. A new DTO gets a factory-made line; otherwise the
		/// stored line is loaded by Id. After the plain property copy, each reference is reloaded
		/// by Id or cleared when the DTO holds null.
		/// </summary>
		private LineaFactura LineaFacturaEntityFromDto(LineaFacturaDto lineaFactura)
		{
			var result = lineaFactura.IsNew
				             ? LineaFacturaFactory.CreateLineaFactura()
				             : RepositoryFactory.GetById<LineaFactura>(lineaFactura.Id);

			result = result.CopyPropertyValuesFromDto(lineaFactura);

			result.AlmacenSalida = lineaFactura.AlmacenSalida == null
				                       ? null
				                       : RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Facturacion.Almacen>(
					                       lineaFactura.AlmacenSalida.Id);
			result.Articulo = lineaFactura.Articulo == null
				                  ? null
				                  : RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Facturacion.Articulo>(
					                  lineaFactura.Articulo.Id);
			result.Representante1 = lineaFactura.Representante1 == null
				                        ? null
				                        : RepositoryFactory.GetById<RepresentanteComercial>(
					                        lineaFactura.Representante1.Id);
			result.Representante2 = lineaFactura.Representante2 == null
				                        ? null
				                        : RepositoryFactory.GetById<RepresentanteComercial>(
					                        lineaFactura.Representante2.Id);
			result.Representante3 = lineaFactura.Representante3 == null
				                        ? null
				                        : RepositoryFactory.GetById<RepresentanteComercial>(
					                        lineaFactura.Representante3.Id);

			result.Estado = lineaFactura.Estado == null
				                ? null
				                : RepositoryFactory.GetById<EstadoLineaFactura>(lineaFactura.Estado.Id);
			result.IVA = lineaFactura.IVA == null
				              ? null
				              : RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Maestros.IVA>(lineaFactura.IVA.Id);

			result.IGIC = lineaFactura.IGIC == null
				              ? null
				              : RepositoryFactory.GetById<Ralrolio.Evolution.Domain.Entities.Maestros.IGIC>(lineaFactura.IGIC.Id);

			// Notes are replaced as a whole, so any note missing from the DTO is dropped from the
			// line.
			result.Notas.Clear();
			foreach (NotaDto notaDto in lineaFactura.Notas)
			{
				var nota = NotaEntityFromDto(notaDto);
				result.Notas.Add(nota);
			}

			return result;
		}

		/// <summary>
		/// A new DTO gets a factory-made note; otherwise the stored note is loaded by Id. Only
		/// Contenido and Tipo are taken from the DTO, and a null Tipo clears it.
		/// </summary>
		private Nota NotaEntityFromDto(NotaDto nota)
		{

			var result = nota.IsNew
				             ? NotaFactory.CreateNota()
				             : RepositoryFactory.GetById<Nota>(nota.Id);
			result.Contenido = nota.Contenido;

			result.Tipo = nota.Tipo == null
				              ? null
				              : RepositoryFactory.GetById<TipoNota>(nota.Tipo.Id);

			return result;
		}

	}
}
