/*
 * Holds fuel-assistance details: an integer count of extra litres and a fuel-type string.
 */
namespace DormeVel.Rest.Modelo.Asistencia
{
    public class AVQGasolina
    {
        public int litrosAdicionales { get; set; }

        public string tipoGasolina { get; set; }
    }
}
