/*
 * Sales header dto shared by the sales documents; the service's shared mapping loads each nested
 * reference by its id, a null one clearing the reference, rebuilds the notes from this dto and
 * stores a footer calculated from the document instead of reading Pie.
 */
using System;
using System.Collections.ObjectModel;
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Clientes;
using Ralrolio.Evolution.Application.Dto.Empresas;
using Ralrolio.Evolution.Application.Dto.Facturacion.Articulos;
using Ralrolio.Evolution.Application.Dto.Maestros;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Ventas
{
    /// <summary>
    /// The header shared by the sales document DTOs.
    /// </summary>
    public abstract class CicloOPFDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public EmpresaDto Empresa { get; set; }
        public SerieComercialDto SerieComercial { get; set; }
        public ClienteDto Cliente { get; set; }
        /// <summary>
        /// Discount, rappel and surcharge values are plain doubles; the service's generic footer
        /// helper takes none of them into account, since its bases and taxes come from line amounts
        /// and tax rates only.
        /// </summary>
        public double DtoAdicional1 { get; set; }
        public double DtoAdicional2 { get; set; }
        public double DtoArticulo { get; set; }
        public double DtoComercial1 { get; set; }
        public double DtoComercial2 { get; set; }
        public double DtoImporteAbono { get; set; }
        public double DtoImporteAnticipo { get; set; }
        public double DtoProntoPago { get; set; }
        public double Rappel { get; set; }
        public double RappelAdicional { get; set; }
        public double RecFinanciacion { get; set; }
        public double RecIVA { get; set; }
        public double RecPortes { get; set; }
        public double RecRecargoEquivalencia { get; set; }
        public DateTime? FechaEntrega { get; set; }
        public DateTime? FechaGrabado { get; set; }
        public DateTime? FechaOferta { get; set; }
        public string Observaciones { get; set; }
        public string Referencia { get; set; }
        public string UsuarioGrabado { get; set; }
        public MonedaDto Moneda { get; set; }
        public FormaPagoTerceroDto FormaPago { get; set; }
        public TarifaDto TarifaDescuentos { get; set; }
        public TarifaDto TarifaPrecios { get; set; }
        public IdiomaDto Idioma { get; set; }
        public TipoDocumentoDto TipoEfecto { get; set; }
        public ViaEnvioDto ViaEnvio { get; set; }
        public AlmacenDto AlmacenOrigen { get; set; }
        public DomicilioTerceroDto DomicilioDestino { get; set; }
        public TipoOperacionVentaIVADto TipoOperacionVentaIVA { get; set; }
        public TipoOperacionVentaIGICDto TipoOperacionVentaIGIC { get; set; }
        public RepresentanteComercialDto Representante1 { get; set; }
        public RepresentanteComercialDto Representante2 { get; set; }
        public RepresentanteComercialDto Representante3 { get; set; }
        /// <summary>
        /// Header notes; the mapping rebuilds the entity's notes from this list, keeping a stored
        /// note by id and creating one for each new dto, and it iterates the list directly, so it
        /// must not be null.
        /// </summary>
        public ObservableCollection<NotaDto> Notas { get; set; } = new ObservableCollection<NotaDto>();
        /// <summary>
        /// The shared mapping stores a freshly calculated footer, so a value set here is not what
        /// gets saved by it.
        /// </summary>
        public PieCicloOPFDto Pie { get; set; }
    }
}
