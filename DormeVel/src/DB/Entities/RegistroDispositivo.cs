/*
 * Maps the device registration record: a Uuid, a Token and an integer Registrado flag, stored
 * under a fixed key.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("RegistroDispositivo")]
    public class RegistroDispositivo
    {
        public RegistroDispositivo()
        {

        }

        public RegistroDispositivo(string uuid, string token, int registrado)
        {
            // Every instance built this way gets key 1, so the table holds one such row. A later
            // save must replace or update it rather than insert a second.
            this.id = 1;
            this.Uuid = uuid;
            this.Token = token;
            this.Registrado = registrado;
        }

        [PrimaryKey]
        public int id { get; set; }

        [MaxLength(100)]
         public string Uuid { get; set; }

        [MaxLength(100)]
        public string Token { get; set; }

        [MaxLength(1)]
        public int Registrado { get; set; }
    }
}
