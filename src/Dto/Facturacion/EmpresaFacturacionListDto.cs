/*
 * Flat row describing one company in a billing list: its code, name, tax id, phone and the id of
 * its billing data.
 */
using Ralrolio.Core.Application.Dto.Base;
using Ralrolio.Core.Domain.Entities;
using Ralrolio.Evolution.Domain.Entities.Maestros;

namespace Ralrolio.Evolution.Facturacion.Application.Dto.Facturacion
{
    public class EmpresaFacturacionListDto : BaseDto
    {
        private string codigo;
        private string nombre;
        private string nifCif;
        private string telefono;
        private int idDatosFacturacion;

        public string Codigo { get => codigo; set => codigo = value; }
        public string Nombre { get => nombre; set => nombre = value; }
        public string NifCif { get => nifCif; set => nifCif = value; }
        public string Telefono { get => telefono; set => telefono = value; }
        public int IdDatosFacturacion { get => idDatosFacturacion; set => idDatosFacturacion = value; }
        /// <summary>
        /// True for any non-zero id. The int default of 0 means no billing data, while, for
        /// example, IdDatosFacturacion 7 gives true.
        /// </summary>
        public bool TieneDatosFacturacion
        {
            get
            {
                return IdDatosFacturacion != 0;
            }
        }
    }
}
