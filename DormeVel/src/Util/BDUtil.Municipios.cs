/*
 * Seeds the municipality catalog through the class's connection_db, one Municipios row for each
 * state id from "1" to "32", each inserted as soon as it is built. The whole block sits behind a
 * row count, so calling it on a table that already holds rows does nothing.
 */
using DormeVel.DB.Entities;

namespace DormeVel.Util
{
    public partial class BDUtil
    {
        /// <summary>
        /// Fills one municipality (the capital) for each of the 32 states, keyed by the same string
        /// ids as llenar_cat_estados. Like it, it only inserts into an empty table.
        /// </summary>
        public void llenar_cat_municipios()
        {
            // The guard counts every row, not only these. If any municipality is already stored,
            // none of the 32 is inserted. The inserts are not grouped, so an exception from one
            // leaves the rows before it in the table, and a later call then skips the rest because
            // the count is no longer zero.
            if (connection_db.Table<Municipios>().Count() == 0)
            {
                // The arguments are the state id as a string, then a three-digit code, then the
                // name. The codes repeat between states ("002" is used for states "2", "4" and
                // "6"), so the code alone does not tell these rows apart; with the state id it
                // does.
                Municipios p = new Municipios("1", "001", "Aguascalientes");
                // The one variable p is reused for every row; each Insert runs before p is pointed
                // at the next new object.
                connection_db.Insert(p);
                p = new Municipios("2", "002", "Mexicali");
                connection_db.Insert(p);
                p = new Municipios("3", "003", "La Paz");
                connection_db.Insert(p);
                p = new Municipios("4", "002", "Campeche");
                connection_db.Insert(p);
                p = new Municipios("5", "030", "Saltillo");
                connection_db.Insert(p);
                p = new Municipios("6", "002", "Colima");
                connection_db.Insert(p);
                p = new Municipios("7", "101", "Tuxtla Gutiérrez");
                connection_db.Insert(p);
                p = new Municipios("8", "019", "Chihuahua");
                connection_db.Insert(p);
                p = new Municipios("9", "015", "Cuauhtémoc");
                connection_db.Insert(p);
                p = new Municipios("10", "005", "Durango");
                connection_db.Insert(p);
                p = new Municipios("11", "015", "Guanajuato");
                connection_db.Insert(p);
                p = new Municipios("12", "029", "Chilpancingo de los Bravo");
                connection_db.Insert(p);
                p = new Municipios("13", "048", "Pachuca de Soto");
                connection_db.Insert(p);
                p = new Municipios("14", "039", "Guadalajara");
                connection_db.Insert(p);
                p = new Municipios("15", "106", "Toluca");
                connection_db.Insert(p);
                p = new Municipios("16", "053", "Morelia");
                connection_db.Insert(p);
                p = new Municipios("17", "007", "Cuernavaca");
                connection_db.Insert(p);
                p = new Municipios("18", "017", "Tepic");
                connection_db.Insert(p);
                p = new Municipios("19", "039", "Monterrey");
                connection_db.Insert(p);
                p = new Municipios("20", "067", "Oaxaca de Juárez");
                connection_db.Insert(p);
                p = new Municipios("21", "114", "Puebla");
                connection_db.Insert(p);
                p = new Municipios("22", "014", "Querétaro");
                connection_db.Insert(p);
                p = new Municipios("23", "004", "Othón P. Blanco");
                connection_db.Insert(p);
                p = new Municipios("24", "028", "San Luis Potosí");
                connection_db.Insert(p);
                p = new Municipios("25", "006", "Culiacán");
                connection_db.Insert(p);
                p = new Municipios("26", "030", "Hermosillo");
                connection_db.Insert(p);
                p = new Municipios("27", "004", "Centro");
                connection_db.Insert(p);
                p = new Municipios("28", "041", "Victoria");
                connection_db.Insert(p);
                p = new Municipios("29", "033", "Tlaxcala");
                connection_db.Insert(p);
                p = new Municipios("30", "087", "Xalapa");
                connection_db.Insert(p);
                p = new Municipios("31", "050", "Mérida");
                connection_db.Insert(p);
                p = new Municipios("32", "056", "Zacatecas");
                connection_db.Insert(p);
            }
        }
    }
}
