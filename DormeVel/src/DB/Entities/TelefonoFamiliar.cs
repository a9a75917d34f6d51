/*
 * Maps one stored family phone number of up to 20 characters under an auto-numbered id; the
 * one-argument constructor sets only the number.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("TelefonoFamiliar")]
    public class TelefonoFamiliar
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

        [MaxLength(20)]
        public string NoTelefono { get; set; }

        public TelefonoFamiliar()
        {

        }

        public TelefonoFamiliar(string telefono)
        {
            this.NoTelefono = telefono; 
        }
    }
}
