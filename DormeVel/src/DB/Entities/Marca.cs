/*
 * Maps the TMARCARED table with a two-character ID_MARCA and a MARCA text; neither property is
 * marked as primary key.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("TMARCARED")]
    public class Marca
    {
        [MaxLength(2)]
		    public string ID_MARCA { get; set; }

        [MaxLength(50)]
        public string MARCA { get; set; }

        public Marca()
        {

        }

    }
}
