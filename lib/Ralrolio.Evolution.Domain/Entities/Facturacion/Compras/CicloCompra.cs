using System;
using System.Collections.Generic;
using Ralrolio.Core.Domain.Entities.Base;
using Ralrolio.Evolution.Domain.Entities.Clientes;
using Ralrolio.Evolution.Domain.Entities.Empresas;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Domain.Entities.Facturacion.Compras
{
    /// <summary>
    /// What a purchase order, a goods receipt and a purchase invoice share: the header, the
    /// lines and the notes. A document is copied into the next one of the cycle through this base.
    /// </summary>
    public abstract class CicloCompra : Entity
    {
        public string Codigo { get; set; }
        public Empresa Empresa { get; set; }
        public SerieComercial SerieComercial { get; set; }
        public Proveedor Proveedor { get; set; }
        public Almacen AlmacenDestino { get; set; }
        public Moneda Moneda { get; set; }
        public EstadoCicloCompra Estado { get; set; }
        public DateTime? FechaRecepcionPrevista { get; set; }
        public DateTime? FechaRecepcionConfirmada { get; set; }
        public DateTime? FechaRecepcionReal { get; set; }
        public IList<LineaCicloCompra> Lineas { get; set; }
        public IList<Nota> Notas { get; set; }
    }
}
