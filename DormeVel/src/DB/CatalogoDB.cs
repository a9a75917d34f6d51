/*
 * Reads catalog tables (states, municipalities filtered by state, brands, colors, offices) and
 * reads or writes the version kept in the DatabaseInfo row with id 1. Every call goes through the
 * BDUtil built from the path given to the constructor: whole tables come from get_tabla, and
 * filtered reads or writes use SQL text passed to get_query or update. The list readers copy each
 * row into a typed list and return null, not an empty list, when no rows come back, so callers
 * must check for null. Any exception inside a method is replaced by a DatabaseException with a
 * Spanish user message, and the original cause is not passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DormeVel.Util;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using System.Globalization;

namespace DormeVel.DB
{
    public class CatalogoDB
    {
        /// <summary>
        /// Created once in the constructor and shared by every query of this instance; it has no
        /// setter, so the database path cannot change afterwards.
        /// </summary>
        private DormeVel.Util.BDUtil db { get; }

        public CatalogoDB(string path)
        {
            db = new BDUtil(path);
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal: a'b becomes
        /// a''b. A null stays null, and string concatenation then turns it into an empty string, so
        /// a null argument ends up compared against ''.
        /// </summary>
        private static string escapar(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }


        /// <summary>
        /// Obtener lista de Estados guardadas en la base de datos
        /// </summary>
        /// <returns></returns>
        public List<Estados> obtener_lista_estados()
        {
            // Stays null unless at least one row is found, so an empty table yields null rather
            // than an empty list.
            List<Estados> lista_estados = null;
            try
            {
                IEnumerable<object> lista = db.get_tabla(new Estados());
                if (lista.Count() > 0)
                {
                    lista_estados = new List<Estados>();
                    foreach (object item in lista)
                    {
                        // Each item is cast to Estados; an element of another type throws
                        // InvalidCastException, which the catch below turns into a
                        // DatabaseException.
                        lista_estados.Add((Estados)item);
                    }
                }
            }
            catch (Exception)
            {
                // The caught exception is dropped; only this message reaches the caller.
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al obtener la lista de Estados, favor de intentar más tarde.");
            }
            return lista_estados;
        }

        /// <summary>
        /// Obtener lista m de muncipios consultados en la base de datos dependiendo del
        /// id del estado al que pertenecen
        /// </summary>
        /// <param name="id_estado"></param>
        /// <returns></returns>
        public List<Municipios> obtener_lista_municipios(string id_estado)
        {
            List<Municipios> lista_municipios = null;
            try
            {
                // id_estado is escaped and quoted, so IDEstado is compared with a text literal; a
                // null id becomes IDEstado = ''.
                string sql = "SELECT * FROM Municipios WHERE IDEstado = '" + escapar(id_estado) + "'";
                IEnumerable<object> lista = db.get_query(new Municipios(), sql);
                if (lista.Count() > 0)
                {
                    lista_municipios = new List<Municipios>();
                    foreach (object item in lista)
                    {
                        lista_municipios.Add((Municipios)item);
                    }
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al obtener la lista de Municipios, favor de intentar más tarde.");
            }
            return lista_municipios;
        }

        /// <summary>
        /// Obtener la versión de la base de datos
        /// </summary>
        /// <returns></returns>
        public double obtenerDBVersion()
        {
            double version = 0;
            try
            {
                string sql = "SELECT * FROM DatabaseInfo WHERE id = 1";
                // ElementAt(0) throws when no row has id 1, and that is reported as a
                // DatabaseException, so a missing row never yields the initial 0. Parsing with the
                // invariant culture reads '.' as the decimal separator whatever the device locale:
                // a stored "1.2" gives 1.2 even where the local separator is a comma.
                version = double.Parse(((DB.Entities.DatabaseInfo)db.get_query(new DB.Entities.DatabaseInfo(), sql).ElementAt(0)).Version, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al obtener la version de la base de datos, favor de intentar más tarde.");
            }
            return version;
        }

        /// <summary>
        /// Guardar la versión de la base de datos
        /// </summary>
        public void guardarVersionDB()
        {
            try
            {
                // ConfApp.DATABASE_VERSION is written with the invariant culture so the text
                // matches what obtenerDBVersion parses back. Only the row with id 1 is changed; an
                // UPDATE inserts nothing if that row is missing.
                string sql = "UPDATE DatabaseInfo SET Version = '" + Convert.ToString(ConfApp.DATABASE_VERSION, CultureInfo.InvariantCulture) + "' " +
                    "WHERE id = 1";

                // The value returned by update is not checked here; only a thrown exception is
                // reported.
                db.update(new DB.Entities.DatabaseInfo(), sql);
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al guardar la version de la BD, favor de intentar más tarde.");
            }
        }

        /// <summary>
        /// Obtener lista de Marcas guardadas en la base de datos
        /// </summary>
        /// <returns></returns>
        public List<Marca> obtener_lista_marcas()
        {
            // Null when the Marca table is empty, following the same rule as the other list
            // readers here.
            List<Marca> lista_marcas = null;
            try
            {
                IEnumerable<object> lista = db.get_tabla(new Marca());
                if (lista.Count() > 0)
                {
                    lista_marcas = new List<Marca>();
                    foreach (object item in lista)
                    {
                        lista_marcas.Add((Marca)item);
                    }
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al obtener la lista de marcas, favor de intentar más tarde.");
            }
            return lista_marcas;
        }

        /// <summary>
        /// Obtener lista de Colores guardadas en la base de datos
        /// </summary>
        /// <returns></returns>
        public List<TColor> obtener_lista_colores()
        {
            // Null when the TColor table is empty; otherwise every row, each cast to TColor.
            List<TColor> lista_colores = null;
            try
            {
                IEnumerable<object> lista = db.get_tabla(new TColor());
                if (lista.Count() > 0)
                {
                    lista_colores = new List<TColor>();
                    foreach (object item in lista)
                    {
                        lista_colores.Add((TColor)item);
                    }
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al obtener la lista de colores, favor de intentar más tarde.");
            }
            return lista_colores;
        }

        /// <summary>
        /// Obtener lista de oficinas guardadas en la base de datos
        /// </summary>
        /// <returns></returns>
        public List<Oficinas> obtener_oficinas()
        {
            // Null when there are no offices; a failed cast or query is reported as a
            // DatabaseException.
            List<Oficinas> lista_oficinas = null;
            try
            {
                IEnumerable<object> lista = db.get_tabla(new Oficinas());
                if (lista.Count() > 0)
                {
                    lista_oficinas = new List<Oficinas>();
                    foreach (object item in lista)
                    {
                        lista_oficinas.Add((Oficinas)item);
                    }
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al obtener la lista de oficinas, favor de intentar más tarde.");
            }
            return lista_oficinas;
        }
    }
}
