/*
 * Maps the TCOLOR table with a two-character ID_COLOR and a COLOR text; no property is marked as
 * primary key.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("TCOLOR")]
    public class TColor
    {
        [MaxLength(2)]
        public string ID_COLOR { get; set; }

        [MaxLength(50)]
        public string COLOR { get; set; }

        public TColor()
        {

        }
    }
}
