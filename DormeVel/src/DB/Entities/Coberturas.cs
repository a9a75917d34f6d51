/*
 * Maps one row of the Coberturas table through sqlite-net: a coverage line tied to a Poliza and
 * Inciso. Every value, including Deducible and SumaAsegurada, is held as text.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("Coberturas")]
    public class Coberturas
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

        [MaxLength(10)]
        public string Poliza { get; set; }

        [MaxLength(4)]
        public string Inciso { get; set; }

        [MaxLength(50)]
        public string Cobertura { get; set; }

		    [MaxLength(10)]
		    public string Deducible { get; set; }

        [MaxLength(30)]
		    public string SumaAsegurada { get; set; }

		    [MaxLength(10)]
		    public string IdCobertura { get; set; }

		    public Coberturas() {
		    }

		    /// <summary>
		    /// Copies the six arguments in order and leaves id at 0 so AutoIncrement assigns it on
		    /// insert; sqlite-net builds rows with the empty constructor when reading.
		    /// </summary>
		    public Coberturas (string poliza, string inciso, string cobertura, string deducible, string suma_asegurada, string id_cobertura)
		    {
			    this.Poliza = poliza;
			    this.Inciso = inciso;
			    this.Cobertura = cobertura;
			    this.Deducible = deducible;
			    this.SumaAsegurada = suma_asegurada;
			    this.IdCobertura = id_cobertura;
		    }
    }
}
