/*
 * Maps one receipt row tied to a Poliza and Inciso. Endoso, due date, amount, receipt number,
 * payment date, status and actual payment date are all text. Dates and amounts therefore keep
 * whatever format they arrived in, and nothing here compares or sums them as numbers.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("Recibos")]
    public class Recibos
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

        [MaxLength(10)]
        public string Poliza { get; set; }

        [MaxLength(4)]
        public string Inciso { get; set; }

        [MaxLength(20)]
		    public string Endoso { get; set; }

		    [MaxLength(20)]
		    public string FechaVencimiento { get; set; }

        [MaxLength(30)]
		    public string Importe { get; set; }

		    [MaxLength(30)]
		    public string NumeroRecibo { get; set; }

		    [MaxLength(20)]
		    public string FechaPago { get; set; }

		    [MaxLength(20)]
		    public string Estado { get; set; }

        [MaxLength(20)]
		    public string FechaRealPago { get; set; }

		    public Recibos() {
		    }

		    /// <summary>
		    /// Copies the nine arguments in order, with no_recibo filling NumeroRecibo; id stays 0
		    /// for AutoIncrement to assign.
		    /// </summary>
		    public Recibos (string poliza, string inciso, string endoso, string fecha_vencimiento, string importe, string no_recibo, string fecha_pago, string estado, string fecha_real_pago)
		    {
			    this.Poliza = poliza;
			    this.Inciso = inciso;
			    this.Endoso = endoso;
			    this.FechaVencimiento = fecha_vencimiento;
			    this.Importe = importe;
			    this.NumeroRecibo = no_recibo;
			    this.FechaPago = fecha_pago;
			    this.Estado = estado;
			    this.FechaRealPago = fecha_real_pago;
		    }
    }
}
