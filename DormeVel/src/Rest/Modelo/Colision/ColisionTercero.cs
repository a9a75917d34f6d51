/*
 * Describes the other vehicle in a collision by make, colour, plates and free-text description.
 */
namespace DormeVel.Rest.Modelo.Colision
{
    public class ColisionTercero
    {
        public string marca { get; set; }

        public string color { get; set; }

        public string placas { get; set; }

        public string descripcion { get; set; }
    }
}
