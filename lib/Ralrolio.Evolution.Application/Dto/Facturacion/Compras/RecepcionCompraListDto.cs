/*
 * A goods receipt row for lists: only its code and optional receipt date.
 */
using System;
using Ralrolio.Core.Application.Dto.Base;

namespace Ralrolio.Evolution.Application.Dto.Facturacion.Compras
{
    public class RecepcionCompraListDto : BaseDto
    {
        public string Codigo { get; set; }
        public DateTime? FechaRecepcion { get; set; }
    }
}
