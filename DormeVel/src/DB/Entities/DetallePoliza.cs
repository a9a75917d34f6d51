/*
 * Maps the DetallePoliza table for SQLite: one row per stored policy detail, matched to its
 * coverages and receipts by the Poliza and Inciso text rather than by id. Dates, model and year
 * are kept as text, and MaxLength gives each string column its length limit. The empty constructor
 * creates the blank instances the DB classes pass to BDUtil, and the long constructor fills every
 * column except id.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("DetallePoliza")]
    public class DetallePoliza
    {
        /// <summary>
        /// Assigned by SQLite on insert, so an entity built with the long constructor has id 0
        /// until it is saved.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        [MaxLength(10)]
        public string Poliza { get; set; }
        [MaxLength(4)]
        public string Inciso { get; set; }
        [MaxLength(20)]
        public string FechaContrato { get; set; }
        [MaxLength(20)]
        public string FechaExpiracion { get; set; }
        [MaxLength(10)]
        public string Modelo { get; set; }
        [MaxLength(10)]
        public string Anio { get; set; }
        [MaxLength(30)]
        public string Marca { get; set; }
        [MaxLength(20)]
        public string Placas { get; set; }
        [MaxLength(50)]
        public string VIN { get; set; }
        [MaxLength(50)]
        public string NombreAsegurado { get; set; }
        [MaxLength(50)]
        public string FechaActualizacion { get; set; }
        [MaxLength(20)]
        public string conTelvanex { get; set; }
        [MaxLength(50)]
        public string DescripcionVehiculo {
            get; set;
        }
        public DetallePoliza()
        {

        }

        /// <summary>
        /// Arguments map one-to-one onto the properties in this order; no value is checked or
        /// trimmed.
        /// </summary>
        public DetallePoliza(string poliza, string inciso, string fecha_contrato, string fecha_expiracion,
            string modelo, string anio, string marca, string placas, string vin, string nombre_asegurado,
            string fecha_actualizacion, string con_telvanex, string desc_vehiculo)
        {
            this.Poliza = poliza;
            this.Inciso = inciso;
            this.FechaContrato = fecha_contrato;
            this.FechaExpiracion = fecha_expiracion;
            this.Modelo = modelo;
            this.Anio = anio;
            this.Marca = marca;
            this.Placas = placas;
            this.VIN = vin;
            this.NombreAsegurado = nombre_asegurado;
            this.FechaActualizacion = fecha_actualizacion;
            this.conTelvanex = con_telvanex;
            this.DescripcionVehiculo = desc_vehiculo;
        }
    }
}
