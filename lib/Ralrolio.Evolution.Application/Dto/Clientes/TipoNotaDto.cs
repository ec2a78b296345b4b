/*
 * Code, description and company plus five independent bool flags, AplicarEnProveedor through
 * AplicarEnFactura; each stays false until set, and any combination may be true at once.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Evolution.Application.Dto.Empresas;

namespace Ralrolio.Evolution.Application.Dto.Clientes
{
    public class TipoNotaDto : BaseDto
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public EmpresaDto Empresa { get; set; }
        public bool AplicarEnProveedor { get; set; }
        public bool AplicarEnOferta { get; set; }
        public bool AplicarEnPedido { get; set; }
        public bool AplicarEnAlbaran { get; set; }
        public bool AplicarEnFactura { get; set; }
    }
}
