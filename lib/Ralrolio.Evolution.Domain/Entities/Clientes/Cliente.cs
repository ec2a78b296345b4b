/*
 * A client is a Tercero with two Porte settings and a client type. ToString joins its code and
 * name with " - ".
 */
namespace Ralrolio.Evolution.Domain.Entities.Clientes
{
    public class Cliente : Tercero
    {
        public Porte AplicarPortes { get; set; }
        public Porte AplicarPortes2 { get; set; }
        public TipoCliente TipoCliente { get; set; }

        public override string ToString()
        {
            return string.Format("{0} - {1}", Codigo, Nombre);
        }
    }
}
