/*
 * Maps an office row with name, address, image URL, type, phone, hours, state and municipality,
 * all as text columns of up to 50 characters. Latitude and longitude are also text, so any numeric
 * use needs parsing by the caller. The int id carries no PrimaryKey or AutoIncrement attribute
 * here.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("Oficinas")]
    public class Oficinas
    {
        public Oficinas()
        {

        }

        [MaxLength(2)]
        public int id { get; set; }

        [MaxLength(50)]
        public string nombre { get; set; }

        [MaxLength(50)]
        public string direccion { get; set; }

        [MaxLength(50)]
        public string urlImagen { get; set; }

        [MaxLength(50)]
        public string tipo { get; set; }

        [MaxLength(50)]
        public string telefono { get; set; }

        [MaxLength(50)]
        public string latitud { get; set; }

        [MaxLength(50)]
        public string longitud { get; set; }

        [MaxLength(50)]
        public string horario { get; set; }

        [MaxLength(50)]
        public string estado { get; set; }

        [MaxLength(50)]
        public string municipio { get; set; }
    }
}
