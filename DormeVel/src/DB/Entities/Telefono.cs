/*
 * Maps the Telefono table, holding a phone number and a Confirmado flag; ConfiguracionDB inserts
 * it with id 1 and Confirmado 0 and later changes the flag.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("Telefono")]
    public class Telefono
    {
        [PrimaryKey]
        public int id { get; set; }
        [MaxLength(20)]
        public string NoTelefono { get; set; }
        [MaxLength(1)]
        public int Confirmado { get; set; }

        public Telefono() {

        }

        public Telefono(int id, string telefono, int confirmado) {
            this.id = id;
            this.NoTelefono = telefono;
            this.Confirmado = confirmado;
        }

    }
}
