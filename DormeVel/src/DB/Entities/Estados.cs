/*
 * Maps a state row: sqlite-net numbers id itself, while IDEstado is a separate text code;
 * Municipios carries an IDEstado column of the same width.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("Estados")]
    public class Estados
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

        [MaxLength(10)]
        public string IDEstado { get; set; }

        [MaxLength(50)]
        public string Estado { get; set; }

        public Estados() {
        }

        public Estados (string id_estado, string estado)
        {
            this.IDEstado = id_estado;
            this.Estado = estado;
        }
    }
}
