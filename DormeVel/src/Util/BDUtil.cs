/*
 * Wraps one SQLite-net connection to a local database file and offers untyped read, insert, query
 * and delete helpers, plus seeding of fixed catalog tables. The constructor opens the file and
 * creates the tables; after that, every helper uses the same connection. Most helpers read only
 * the runtime type name of the object passed in and use it to pick the matching generic SQLite-net
 * call. Types not listed in a method's switch fall through to null, 0 or false. The catalog
 * methods fill the question, state and municipality tables, and `catalogos` clears them first so
 * that the fill methods, which skip non-empty tables, run again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using DormeVel.Util;
using DormeVel.DB.Entities;
using DormeVel.ResX;

namespace DormeVel.Util
{
    public partial class BDUtil
    {
        /// <summary>
        /// Opened once in the constructor and never replaced, so every method in the class shares
        /// this connection.
        /// </summary>
        readonly SQLiteConnection connection_db;
        string database_file = "dormevel.db3";
        /// <summary>
        /// Opens or creates dormevel.db3 under db_path. In SQLite-net the second argument stores
        /// DateTime values as ticks, so changing it changes how existing date columns are read. Any
        /// exception from table creation is swallowed, so construction succeeds even if tables are
        /// missing.
        /// </summary>
        public BDUtil(String db_path)
        {
            // Joins the caller's directory with the fixed file name, so "/data" becomes
            // "/data/dormevel.db3".
            var dbPath_clt = Path.Combine(db_path, database_file);
            connection_db = new SQLiteConnection(dbPath_clt, true);
            try
            {
                initialize_DB();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Only the runtime type of item_database matters; its field values are ignored, and id is
        /// matched against the primary key of the matching table. A null item_database throws
        /// NullReferenceException at GetType. In SQLite-net, Get throws rather than returning null
        /// when no row has that key.
        /// </summary>
        public Object get(Object item_database, int id )
        {
            
            // The match is exact on the namespace-qualified name, so a subclass or an entity in
            // another namespace gets null.
            switch (item_database.GetType().ToString())
            {
                case "DormeVel.DB.Entities.PolizaConf":
                    return (PolizaConf)connection_db.Get<PolizaConf>(id);
                case "DormeVel.DB.Entities.DetallePoliza":
                    return (DetallePoliza)connection_db.Get<DetallePoliza>(id);
                case "DormeVel.DB.Entities.Nip":
                    return (Nip)connection_db.Get<Nip>(id);
                case "DormeVel.DB.Entities.Telefono":
                    return (Telefono)connection_db.Get<Telefono>(id);
                case "DormeVel.DB.Entities.Coberturas":
                    return (Coberturas)connection_db.Get<Coberturas>(id);
                case "DormeVel.DB.Entities.Recibos":
                    return (Recibos)connection_db.Get<Recibos>(id);
            }
            return null;
        }

        /// <summary>
        /// Each branch returns SQLite-net's lazy table query, which reads nothing until it is
        /// enumerated. Covariance lets the typed sequence be returned as IEnumerable&lt;Object&gt;.
        /// The accepted types differ from get's list; for example, Preguntas, Estados and Marca are
        /// listed here but not there.
        /// </summary>
        public IEnumerable<Object> get_tabla(Object item_database)
        {

            switch (item_database.GetType().ToString())
            {
                case "DormeVel.DB.Entities.PolizaConf":
                    return (IEnumerable<PolizaConf>)connection_db.Table<PolizaConf>();
                case "DormeVel.DB.Entities.DetallePoliza":
                    return (IEnumerable<DetallePoliza>)connection_db.Table<DetallePoliza>();
                case "DormeVel.DB.Entities.Nip":
                    return (IEnumerable<Nip>)connection_db.Table<Nip>();
                case "DormeVel.DB.Entities.Coberturas":
                    return (IEnumerable<Coberturas>)connection_db.Table<Coberturas>();
                case "DormeVel.DB.Entities.Recibos":
                    return (IEnumerable<Recibos>)connection_db.Table<Recibos>();
                case "DormeVel.DB.Entities.Preguntas":
                    return (IEnumerable<Preguntas>)connection_db.Table<Preguntas>();
                case "DormeVel.DB.Entities.Telefono":
                    return (IEnumerable<Telefono>)connection_db.Table<Telefono>();
                case "DormeVel.DB.Entities.TelefonoFamiliar":
                    return (IEnumerable<TelefonoFamiliar>)connection_db.Table<TelefonoFamiliar>();
                case "DormeVel.DB.Entities.Estados":
                    return (IEnumerable<Estados>)connection_db.Table<Estados>();
                case "DormeVel.DB.Entities.Municipios":
                    return (IEnumerable<Municipios>)connection_db.Table<Municipios>();
                case "DormeVel.DB.Entities.RegistroDispositivo":
                    return (IEnumerable<RegistroDispositivo>)connection_db.Table<RegistroDispositivo>();
                case "DormeVel.DB.Entities.Marca":
                    return (IEnumerable<Marca>)connection_db.Table<Marca>();
                case "DormeVel.DB.Entities.TColor":
                    return (IEnumerable<TColor>)connection_db.Table<TColor>();
                case "DormeVel.DB.Entities.Oficinas":
                    return (IEnumerable<Oficinas>)connection_db.Table<Oficinas>();
            }
            return null;
        }

        /// <summary>
        /// Does no type dispatch: SQLite-net finds the table from the object's runtime type, so any
        /// mapped entity is accepted. The return value is SQLite-net's count of inserted rows.
        /// </summary>
        public int guardar(Object item_database)
        {
            return connection_db.Insert(item_database);
        }

        /// <summary>
        /// Runs the given SQL text as is through Query&lt;T&gt;, with no parameters, and maps any
        /// result rows to the chosen type. An UPDATE or DELETE statement yields an empty sequence.
        /// For unlisted types the SQL is not run at all and null is returned.
        /// </summary>
        public IEnumerable<Object> update(Object item_database, string query)
        {
            
            switch (item_database.GetType().ToString())
            {
                case "DormeVel.DB.Entities.PolizaConf":
                    return connection_db.Query<PolizaConf>(query);
                case "DormeVel.DB.Entities.DetallePoliza":
                    return connection_db.Query<DetallePoliza>(query);
                case "DormeVel.DB.Entities.Nip":
                    return connection_db.Query<Nip>(query);

                case "DormeVel.DB.Entities.Telefono":
                    return connection_db.Query<Telefono>(query);
                case "DormeVel.DB.Entities.TelefonoFamiliar":
                    return (IEnumerable<TelefonoFamiliar>)connection_db.Query<TelefonoFamiliar>(query);

                case "DormeVel.DB.Entities.RegistroDispositivo":
                    return (IEnumerable<RegistroDispositivo>)connection_db.Query<RegistroDispositivo>(query);

                case "DormeVel.DB.Entities.DatabaseInfo":
                    return connection_db.Query<DatabaseInfo>(query);

            }
            return null;
        }

        /// <summary>
        /// Deletes by the object's own id value, treated as the primary key. Returns SQLite-net's
        /// count of deleted rows, so 0 means either no row had that id or the type is not listed
        /// below.
        /// </summary>
        public int delete(Object item_database)
        {
            switch (item_database.GetType().ToString())
            {
                case "DormeVel.DB.Entities.PolizaConf":
                    PolizaConf poliza = (PolizaConf)item_database;
                    return connection_db.Delete<PolizaConf>(poliza.id);
                case "DormeVel.DB.Entities.DetallePoliza":
                    DetallePoliza detalle_Poliza = (DetallePoliza)item_database;
                    return connection_db.Delete<DetallePoliza>(detalle_Poliza.id);
                case "DormeVel.DB.Entities.Nip":
                    Nip nip = (Nip)item_database;
                    return connection_db.Delete<Nip>(nip.id);

                case "DormeVel.DB.Entities.Telefono":
                    Telefono telefono = (Telefono)item_database;
                    return connection_db.Delete<Telefono>(telefono.id);
                case "DormeVel.DB.Entities.TelefonoFamiliar":
                    TelefonoFamiliar TelefonoFamiliar = (TelefonoFamiliar)item_database;
                    return connection_db.Delete<TelefonoFamiliar>(TelefonoFamiliar.id);

                case "DormeVel.DB.Entities.RegistroDispositivo":
                    RegistroDispositivo RegistroDispositivo = (RegistroDispositivo)item_database;
                    return connection_db.Delete<RegistroDispositivo>(RegistroDispositivo.id);
                
            }
            return 0;
        }

        /// <summary>
        /// Has the same mechanics as update but accepts a different set of types, including
        /// Coberturas, Recibos, Estados and Municipios. Those types return null from update.
        /// </summary>
        public IEnumerable<Object> get_query(Object item_database, string query)
        {
            
            switch (item_database.GetType().ToString())
            {
                case "DormeVel.DB.Entities.PolizaConf":
                    return connection_db.Query<PolizaConf>(query);
                case "DormeVel.DB.Entities.DetallePoliza":
                    return connection_db.Query<DetallePoliza>(query);
                case "DormeVel.DB.Entities.Nip":
                    return connection_db.Query<Nip>(query);

                case "DormeVel.DB.Entities.Telefono":
                    return connection_db.Query<Telefono>(query);
                case "DormeVel.DB.Entities.TelefonoFamiliar":
                    return (IEnumerable<TelefonoFamiliar>)connection_db.Query<TelefonoFamiliar>(query);
                case "DormeVel.DB.Entities.Coberturas":
                    return (IEnumerable<Coberturas>)connection_db.Query<Coberturas>(query);
                case "DormeVel.DB.Entities.Recibos":
                    return (IEnumerable<Recibos>)connection_db.Query<Recibos>(query);

                case "DormeVel.DB.Entities.Estados":
                    return (IEnumerable<Estados>)connection_db.Query<Estados>(query);
                case "DormeVel.DB.Entities.Municipios":
                    return (IEnumerable<Municipios>)connection_db.Query<Municipios>(query);
                case "DormeVel.DB.Entities.RegistroDispositivo":
                    return (IEnumerable<RegistroDispositivo>)connection_db.Query<RegistroDispositivo>(query);
                case "DormeVel.DB.Entities.DatabaseInfo":
                    return connection_db.Query<DatabaseInfo>(query);
                
            }
            return null;

            
        }

        /// <summary>
        /// Loads the whole table and compares each row in memory; no SQL filter is used. The loop
        /// does not stop at the first match, so every row is read even after exist turns true.
        /// </summary>
        public Boolean exist(Object item_database)
        {
            Boolean exist = false;
            switch (item_database.GetType().ToString())
            {
                case "DormeVel.DB.Entities.PolizaConf":
                    foreach (PolizaConf detalle_Poliza in connection_db.Table<PolizaConf>())
                    {
                        PolizaConf unit = (PolizaConf)item_database;
                        // A PolizaConf counts as existing only when both Inciso and Poliza match
                        // the same stored row. A row with the same Poliza but another Inciso does
                        // not match.
                        if (detalle_Poliza.Inciso.Equals(unit.Inciso) && detalle_Poliza.Poliza.Equals(unit.Poliza))
                        {
                            exist = true;
                        }
                    }
                    break;

                case "DormeVel.DB.Entities.TelefonoFamiliar":
                    foreach (TelefonoFamiliar phone in connection_db.Table<TelefonoFamiliar>())
                    {
                        TelefonoFamiliar unit = (TelefonoFamiliar)item_database;
                        // Phone entries are matched on the number alone, and every other field is
                        // ignored.
                        if (phone.NoTelefono.Equals(unit.NoTelefono))
                        {
                            exist = true;
                        }
                    }
                    break;
              
            }
            // Any type other than the two handled above always yields false.
            return exist;
        }


        /// <summary>
        /// SQLite-net's CreateTable creates a table that does not exist yet and otherwise leaves it
        /// in place. That lets this method run on every start against an existing file.
        /// </summary>
        void initialize_DB()
        {
            try
            {
                 connection_db.CreateTable<DetallePoliza>();
                connection_db.CreateTable<Nip>();
                connection_db.CreateTable<Telefono>();
                connection_db.CreateTable<Preguntas>();
                connection_db.CreateTable<Coberturas>();
                connection_db.CreateTable<Recibos>();
                connection_db.CreateTable<TelefonoFamiliar>();
                connection_db.CreateTable<Estados>();
                connection_db.CreateTable<Municipios>();
                connection_db.CreateTable<RegistroDispositivo>();
                // If an earlier call throws, the rest of this block is skipped, and later tables
                // such as PolizaConf stay uncreated in this pass.
                connection_db.CreateTable<PolizaConf>();
            
            }
            catch (Exception)
            {
            }
            // Repeats the same sequence. Tables created in the first pass are left in place, and
            // tables that the first block skipped get another attempt. A failure here is also
            // swallowed.
            try
            {
                connection_db.CreateTable<DetallePoliza>();
                connection_db.CreateTable<Nip>();
                connection_db.CreateTable<Telefono>();
                connection_db.CreateTable<Preguntas>();
                connection_db.CreateTable<Coberturas>();
                connection_db.CreateTable<Recibos>();
                connection_db.CreateTable<TelefonoFamiliar>();
                connection_db.CreateTable<Estados>();
                connection_db.CreateTable<Municipios>();
                connection_db.CreateTable<RegistroDispositivo>();
                connection_db.CreateTable<PolizaConf>();
               
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The order matters: the fill methods insert only into empty tables, so clearing first is
        /// what makes them reload the data.
        /// </summary>
        public void catalogos()
        {
            borrar_catalogos();
            llenar_cat_preguntas();
            llenar_cat_estados();
            llenar_cat_municipios();
        }

        /// <summary>
        /// DeleteAll removes the rows but keeps the tables, so the fill methods can insert into
        /// them right away.
        /// </summary>
        public void borrar_catalogos()
        {
            connection_db.DeleteAll<Preguntas>();
            connection_db.DeleteAll<Municipios>();
            connection_db.DeleteAll<Estados>();
        }

        /// <summary>
        /// The table is emptied before the emptiness check, so, with no other writer in between,
        /// the four questions are inserted again on each call. The preguntas-only fill skips this
        /// when rows already exist.
        /// </summary>
        public void llenar_cat_preguntas_again()
        {
           
            connection_db.DeleteAll<Preguntas>();
            // Count() on a SQLite-net table query runs a COUNT in the database rather than loading
            // the rows.
            if (connection_db.Table<Preguntas>().Count() == 0)
            {
                Preguntas p = new Preguntas(RecursosApp.Pregunta1);
                connection_db.Insert(p);
                p = new Preguntas(RecursosApp.Pregunta2);
                connection_db.Insert(p);
                p = new Preguntas(RecursosApp.Pregunta3);
                connection_db.Insert(p);
                p = new Preguntas(RecursosApp.Pregunta4);
                connection_db.Insert(p);
            }
        }

        /// <summary>
        /// The empty-table guard makes repeated calls harmless: a second call finds four rows and
        /// inserts nothing. It also means a table with only some of the questions is never topped
        /// up.
        /// </summary>
        public void llenar_cat_preguntas()
        {
            if (connection_db.Table<Preguntas>().Count() == 0)
            {
                Preguntas p = new Preguntas(RecursosApp.Pregunta1);
                connection_db.Insert(p);
                p = new Preguntas(RecursosApp.Pregunta2);
                connection_db.Insert(p);
                p = new Preguntas(RecursosApp.Pregunta3);
                connection_db.Insert(p);
                p = new Preguntas(RecursosApp.Pregunta4);
                connection_db.Insert(p);
            }
        }

        /// <summary>
        /// Seeds 32 rows when the table is empty; each Insert is a separate statement. Like the
        /// question fill, a table that already has any rows, even one, is left unchanged.
        /// </summary>
        public void llenar_cat_estados()
        {
            if (connection_db.Table<Estados>().Count() == 0)
            {
                // The first argument is a string code, numbered in order from "1" to "32" across
                // the list.
                Estados p = new Estados("1", "Aguascalientes");
                connection_db.Insert(p);
                p = new Estados("2", "Baja California Norte");
                connection_db.Insert(p);
                p = new Estados("3", "Baja California Sur");
                connection_db.Insert(p);
                p = new Estados("4", "Campeche");
                connection_db.Insert(p);
                p = new Estados("5", "Coahuila");
                connection_db.Insert(p);
                p = new Estados("6", "Colima");
                connection_db.Insert(p);
                p = new Estados("7", "Chiapas");
                connection_db.Insert(p);
                p = new Estados("8", "Chihuahua");
                connection_db.Insert(p);
                p = new Estados("9", "Ciudad de México");
                connection_db.Insert(p);
                p = new Estados("10", "Durango");
                connection_db.Insert(p);
                p = new Estados("11", "Guanajuato");
                connection_db.Insert(p);
                p = new Estados("12", "Guerrero");
                connection_db.Insert(p);
                p = new Estados("13", "Hidalgo");
                connection_db.Insert(p);

                p = new Estados("14", "Jalisco");
                connection_db.Insert(p);
                p = new Estados("15", "Estado de México");
                connection_db.Insert(p);
                p = new Estados("16", "Michoacán");
                connection_db.Insert(p);
                p = new Estados("17", "Morelos");
                connection_db.Insert(p);
                p = new Estados("18", "Nayarit");
                connection_db.Insert(p);
                p = new Estados("19", "Nuevo León");
                connection_db.Insert(p);
                p = new Estados("20", "Oaxaca");
                connection_db.Insert(p);
                p = new Estados("21", "Puebla");
                connection_db.Insert(p);
                p = new Estados("22", "Querétaro");
                connection_db.Insert(p);
                p = new Estados("23", "Quintana Roo");
                connection_db.Insert(p);
                p = new Estados("24", "San Luis Potosí");
                connection_db.Insert(p);
                p = new Estados("25", "Sinaloa");
                connection_db.Insert(p);
                p = new Estados("26", "Sonora");
                connection_db.Insert(p);
                p = new Estados("27", "Tabasco");
                connection_db.Insert(p);
                p = new Estados("28", "Tamaulipas");
                connection_db.Insert(p);
                p = new Estados("29", "Tlaxcala");
                connection_db.Insert(p);
                p = new Estados("30", "Veracruz");
                connection_db.Insert(p);
                p = new Estados("31", "Yucatán");
                connection_db.Insert(p);
                p = new Estados("32", "Zacatecas");
                connection_db.Insert(p);
            }
        }

    }
}
