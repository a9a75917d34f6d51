/*
 * Maps the NIP table: a stored NIP with its security question and answer. The three-argument
 * constructor always sets id to 1, the row the NIP edit query targets.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("NIP")]
    public class Nip
    {
        [PrimaryKey]
        public int id { get; set; }
        [MaxLength(4)]
        public string NIP { get; set; }
        [MaxLength(50)]
        public string Pregunta { get; set; }
        [MaxLength(50)]
        public string Respuesta { get; set; }

        public Nip()
        {

        }

        public Nip(string nip, string pregunta, string respuesta)
        {
            this.id = 1;
            this.NIP = nip;
            this.Pregunta = pregunta;
            this.Respuesta = respuesta;
        }
    }
}
