/*
 * An empty class with no fields, methods or behavior.
 */
namespace DormeVel.DB
{
    public class Colision
    {
        public Colision()
        {
        }
    }
}
