/*
 * An address whose social-address flag, TipoVia, province, town and country can be written only
 * through its methods, while its other fields stay publicly settable. Each method overwrites one
 * property with its argument, null included. The calls can therefore come in any order, and a
 * repeated call simply replaces the earlier value.
 */
using Ralrolio.Core.Domain.Entities.Base;

namespace Ralrolio.Evolution.Domain.Entities.Maestros
{
    public class Domicilio : Entity
    {
        public bool DomicilioSocial { get; private set; }
        public string TipoDireccion { get; set; }
        public string TipoVia { get; private set; }
        public string CalificacionNumero { get; set; }
        public string TipoNumero { get; set; }
        public Provincia Provincia { get; private set; }
        public Poblacion Poblacion { get; private set; }
        public Pais Pais { get; private set; }

        /// <summary>
        /// Passing false clears a flag set earlier, so the last call wins.
        /// </summary>
        public void AssignTipoDomicilio(bool domicilioSocial)
        {
            DomicilioSocial = domicilioSocial;
        }

        public void WithTipoVia(string tipoVia)
        {
            TipoVia = tipoVia;
        }

        public void WithProvincia(Provincia provincia)
        {
            Provincia = provincia;
        }

        public void WithPoblacion(Poblacion poblacion)
        {
            Poblacion = poblacion;
        }

        public void AssignPais(Pais pais)
        {
            Pais = pais;
        }
    }
}
