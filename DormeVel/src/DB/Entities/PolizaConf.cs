/*
 * Maps the Poliza table, holding each registered policy with its inciso, alias, series, holder
 * name and renewal state. Queries elsewhere find a policy by Poliza plus Inciso, not by the
 * auto-increment id. Renovada and RenovadaPor record that a policy was renewed and by which policy
 * number, as written by PolizaDB.editar_renovada and read back by obtenerPolizaAnteriorRenovada.
 */
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("Poliza")]
    public class PolizaConf
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        [MaxLength(10)]
        public string Poliza { get; set; }
        [MaxLength(4)]
        public string Inciso { get; set; }
        [MaxLength(30)]
        public string Alias { get; set; }
        [MaxLength(30)]
        public string Serie { get; set; }
        [MaxLength(30)]
        public string Nombre { get; set; }
        [MaxLength(30)]
        public string ApellidoPaterno { get; set; }
        [MaxLength(30)]
        public string ApellidoMaterno { get; set; }
        [MaxLength(1)]
        public int Renovada { get; set; }
        [MaxLength(20)]
        public string RenovadaPor { get; set; }
        public PolizaConf()
        {

        }
        public PolizaConf(string poliza, string inciso, string alias, string serie,
            string nombre, string aPaterno, string aMaterno, int renovada, string renovadaPor)
        {
            this.Poliza = poliza;
            this.Inciso = inciso;
            this.Alias = alias;
            this.Serie = serie;
            this.Nombre = nombre;
            this.ApellidoPaterno = aPaterno;
            this.ApellidoMaterno = aMaterno;
            this.Renovada = renovada;
            this.RenovadaPor = renovadaPor;
        }
    }
}
