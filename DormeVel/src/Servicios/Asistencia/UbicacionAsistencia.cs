/*
 * Three values with no aliases: Ciudad is 0, Carretera 1 and Autopista 2.
 */
namespace DormeVel.Servicios.Asistencia
{
    public enum UbicacionAsistencia
    {
        Ciudad,
        Carretera,
        Autopista
    }
}
