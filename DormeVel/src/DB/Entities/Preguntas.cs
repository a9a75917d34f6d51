/*
 * Maps the CatPreguntas table, a catalog of question texts that ConfiguracionDB reads whole
 * through obtener_preguntas.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("CatPreguntas")]
    public class Preguntas
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        [MaxLength(50)]
        public string Pregunta { get; set; }

        public Preguntas()
        {

        }

        public Preguntas(string pregunta) {
            this.Pregunta = pregunta;
        }
    }
}
