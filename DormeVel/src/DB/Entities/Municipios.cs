/*
 * Maps a municipality row keyed by an auto-numbered id, holding the text codes IDEstado and
 * IDMunicipio and the name.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("Municipios")]
    public class Municipios
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

        [MaxLength(10)]
        public string IDEstado { get; set; }

        [MaxLength(10)]
        public string IDMunicipio { get; set; }

        [MaxLength(50)]
        public string Municipio { get; set; }


        public Municipios() { }


        /// <summary>
        /// Fills the three text columns and leaves id for the insert to assign.
        /// </summary>
        public Municipios(string id_estado, string id_municipio, string municipio)
        {
            this.IDEstado = id_estado;
            this.IDMunicipio = id_municipio;
            this.Municipio = municipio;
        }
    }
}
