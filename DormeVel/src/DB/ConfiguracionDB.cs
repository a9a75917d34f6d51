/*
 * Stores the app's configuration in local tables: registered policies, a NIP with its security
 * question, the question catalog, the registered device, the user's phone and relatives' phones.
 * Inserts pass entity objects to BDUtil.guardar, while edits and deletes build SQL text with
 * values passed through escapar and run it with update or get_query. The NIP, phone and device
 * rows are addressed by id 1, so their edit and delete methods assume the row was added first.
 * Write failures surface as DatabaseException; the read methods have no try/catch and let
 * exceptions propagate as they are.
 */
using DormeVel.Rest.Modelo.Poliza;
using System;
using System.Collections.Generic;
using System.Linq;
using DormeVel.Util;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;

namespace DormeVel.DB
{
    public class ConfiguracionDB
    {
        /// <summary>
        /// Built once in the constructor from the given path and used by every method of this
        /// instance.
        /// </summary>
        private readonly BDUtil db;
        /// <summary>
        /// Holds the last PolizaConf built by agregar_poliza; each call overwrites it.
        /// </summary>
        DB.Entities.PolizaConf poliza = null;
        /// <summary>
        /// Holds the last Nip built by agregar_nip; each call overwrites it.
        /// </summary>
        DB.Entities.Nip nip = null;

        public ConfiguracionDB(string path)
        {
            db = new DormeVel.Util.BDUtil(path);
        }

        private static string escapar(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        #region POLIZA

        /// <summary>
        /// Builds the entity, stops with an error when db.exist reports it already stored, and only
        /// then saves it; isRenovada goes to the Renovada column and renovadapor to RenovadaPor.
        /// </summary>
        public void agregar_poliza(string poliza, string inciso, string alias, string serie,
           string nombre, string aPaterno, string aMaterno, int isRenovada, string renovadapor)
        {
            try
            {
                this.poliza = new DB.Entities.PolizaConf(poliza, inciso, alias, serie, nombre, aPaterno, aMaterno, isRenovada, renovadapor);

                if (db.exist(this.poliza))
                {
                    throw new DormeVel.Exceptions.DatabaseException("La póliza ya existe, favor de validar sus datos.");
                }

                db.guardar(this.poliza);
            }
            catch (DormeVel.Exceptions.DatabaseException dbEx)
            {
                // DatabaseException is caught first and rethrown so the duplicate message reaches
                // the caller; the general catch below would otherwise replace it with its own
                // text.
                throw dbEx;
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Error al guardar poliza, intente más tarde");
            }
        }

        public void editar_poliza(string poliza, string inciso, string alias,
           string nombre, string aPaterno, string aMaterno)
        {
            try
            {
                // Only Alias and the three name columns change; Poliza and Inciso pick the row,
                // and Serie, Renovada and RenovadaPor keep their values. Every value passes
                // through escapar, so an alias a'b is written as 'a''b'.
                string query = "UPDATE Poliza SET Alias = '" + escapar(alias) + "', " +
                               "Nombre = '" + escapar(nombre) + "', " +
                               "ApellidoPaterno = '" + escapar(aPaterno) + "', " +
                               "ApellidoMaterno = '" + escapar(aMaterno) + "' " +
                               "WHERE Poliza = '" + escapar(poliza) + "' AND Inciso = '" + escapar(inciso) + "'";

                // A null from update counts as failure, but the exception thrown here is caught by
                // the general catch below, so callers see only that catch's message.
                if (db.update(new PolizaConf(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al actualizar la póliza, favor de intentar más tarde.");
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("A ocurrido un error al actualizar la póliza, favor de intentar más tarde.");
            }
        }


        public void eliminar_poliza(string poliza, string inciso)
        {
            try
            {
                // Removes only the Poliza row for this pair; the DetallePoliza, Coberturas and
                // Recibos rows are not touched here and have their own delete methods in PolizaDB.
                string query = "DELETE FROM Poliza WHERE Poliza='" + escapar(poliza) + "' " +
                                "AND Inciso='" + escapar(inciso) + "'";
                // The DELETE runs through get_query, and success is judged only by a non-null
                // result, not by a count of deleted rows.
                if (db.get_query(new PolizaConf(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al eliminar la póliza, favor de intentar más tarde.");
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("A ocurrido un error al eliminar la póliza, favor de intentar más tarde.");
            }
        }

        public IEnumerable<PolizaConf> obtener_polizas()
        {
            // The cast works only if the object returned by get_tabla is itself an
            // IEnumerable<PolizaConf>; otherwise InvalidCastException propagates, since this
            // method has no try/catch.
            return (IEnumerable<DB.Entities.PolizaConf>)db.get_tabla(new DB.Entities.PolizaConf());
        }

        #endregion

        #region NIP

        /// <summary>
        /// Returns null when the NIP table is empty, otherwise the first row.
        /// </summary>
        public Nip obtener_nip()
        {
            IEnumerable<object> lista_nip = db.get_tabla(new DB.Entities.Nip());

            if (lista_nip.Count() == 0)
            {
                return null;
            }

            return (DB.Entities.Nip)lista_nip.ElementAt(0);
        }


        public void agregar_nip(string nip, string pregunta, string respuesta)
        {
            try
            {
                // The Nip constructor fixes id to 1, so the WHERE id = 1 in editar_nip finds this
                // row.
                this.nip = new Nip(nip, pregunta, respuesta);

                db.guardar(this.nip);
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al guardar el NIP, favor de intentar más tarde.");
            }
        }

        public void editar_nip(string nuevo_nip)
        {
            try
            {
                // Changes only the NIP column; the question and answer saved by agregar_nip are
                // kept, and nothing changes if no row with id 1 exists.
                string query = "UPDATE NIP SET " +
                               "NIP = '" + escapar(nuevo_nip) + "' " +
                               "WHERE id = 1";

                if (db.update(new Nip(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al actualizar el NIP, favor de intentar más tarde.");
                }

            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("A ocurrido un error al actualizar el NIP, favor de intentar mas tarde.");
            }
        }

        public void eliminar_nip()
        {
            try
            {
                IEnumerable<object> lista = db.get_tabla(new DB.Entities.Nip());


                // ElementAt(0) throws on an empty table, and a delete count of 0 raises an error;
                // both end in the generic message of the catch below.
                if (db.delete((Nip)lista.ElementAt(0)) == 0)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al eliminar el NIP, favor de intentar más tarde.");
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("A ocurrido un error al eliminar el NIP, favor de intentar mas tarde.");
            }
        }

        #endregion

        #region PREGUNTAS

        public IEnumerable<DB.Entities.Preguntas> obtener_preguntas()
        {
            // Same cast rule as obtener_polizas: the returned object must itself be an
            // IEnumerable<Preguntas>, or InvalidCastException reaches the caller.
            return (IEnumerable<DB.Entities.Preguntas>)db.get_tabla(new DB.Entities.Preguntas());
        }

        #endregion

        #region DISPOSITIVO

        /// <summary>
        /// The caller builds the RegistroDispositivo, and it is saved as given, with no check for
        /// an existing row.
        /// </summary>
        public void agregar_dispositivo(RegistroDispositivo dispositivo) {
            try
            {
                db.guardar(dispositivo);
            }catch(Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al registrar el dispositivo, favor de intentar más tarde.");
            }
        }

        public void eliminar_dispositivo() {
            try
            {
                // Targets only the row with id 1; any other row stays in place.
                string query = "DELETE FROM RegistroDispositivo WHERE id=1";

                if (db.get_query(new RegistroDispositivo(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al eliminar el dispositivo, favor de intentar más tarde.");
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("A ocurrido un error al eliminar el telefono, favor de intentar más tarde.");
            }
        }

        public DB.Entities.RegistroDispositivo obtenerDispositivo()
        {
            // Returns null when no device is stored, otherwise the first row.
            IEnumerable<object> lista = db.get_tabla(new DB.Entities.RegistroDispositivo());
            if (lista.Count() == 0)
            {
                return null;
            }
            return (DB.Entities.RegistroDispositivo)lista.ElementAt(0);
        }

        #endregion

        #region TELEFONO

        public void agregar_telefono(string telefono)
        {
            try
            {
                // Always uses id 1 and Confirmado 0, so the number starts unconfirmed and is the
                // row that editar_telefono and confirmar_telefono address.
                Entities.Telefono tel = new Entities.Telefono(1,telefono, 0);

                db.guardar(tel);
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al guardar el telefono, favor de intentar más tarde.");
            }
        }

        public void editar_telefono(string nuevo_telefono)
        {
            try
            {
                // Replacing the number also resets Confirmado to 0, so a changed number has to be
                // confirmed again through confirmar_telefono.
                string query = "UPDATE Telefono SET " +
                               "NoTelefono = '" + escapar(nuevo_telefono) + "', " +
                               "Confirmado = 0 "+
                               "WHERE id = 1";

                if (db.update(new Telefono(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al actualizar el telefono, favor de intentar más tarde.");
                }

            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al actualizar el telefono, favor de intentar más tarde.");
            }
        }

        public void eliminar_telefono(string telefono)
        {
            try
            {
                // Deletes by number text, not by id, so every row holding exactly that number is
                // removed.
                string query = "DELETE FROM Telefono WHERE NoTelefono='" + escapar(telefono) + "'";
                if (db.get_query(new Telefono(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al eliminar el telefono, favor de intentar más tarde.");
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("A ocurrido un error al eliminar el telefono, favor de intentar más tarde.");
            }
        }

        public void confirmar_telefono(int band)
        {
            try
            {
                // band is an int, so its text holds only digits and a sign and is written unquoted
                // without escapar; any int is accepted, not only 0 or 1.
                string query = "UPDATE Telefono SET " +
                               "Confirmado = " + band.ToString() +
                               " WHERE id = 1";

                if (db.update(new Telefono(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al confirmar el telefono, favor de intentar más tarde.");
                }

            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al confirmar el telefono, favor de intentar más tarde.");
            }
        }

        public Telefono obtenerTelefono()
        {
            // Returns null when no phone is stored, otherwise the first row.
            IEnumerable<object> lista = db.get_tabla(new Telefono());
            if (lista.Count() == 0)
            {
                return null;
            }
            return (Telefono)lista.ElementAt(0);
        }

        public void agregar_telefono_familiar(TelefonoFamiliar telefono) {
            try
            {
                // The duplicate exception thrown here is caught by the general catch below, so a
                // duplicate reaches the caller as the generic save-error message.
                if (db.exist(telefono))
                {
                    throw new DormeVel.Exceptions.DatabaseException("El telefono ya existe, favor de validar sus datos.");
                }

                db.guardar(telefono);
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al guardar el telefono familiar, favor de intentar más tarde.");
            }
        }

        public void editar_telefono_familiar(int id, string telefono)
        {
            try
            {
                // The phone text goes through escapar; the int id is written inside quotes.
                string query = "UPDATE TelefonoFamiliar SET " +
                               "NoTelefono = '" + escapar(telefono) + "' " +
                               "WHERE id = '" + id + "'";

                if (db.update(new TelefonoFamiliar(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al actualizar el telefono, favor de intentar más tarde.");
                }

            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("A ocurrido un error al actualizar el telefono, favor de intentar más tarde.");
            }
        }

        public void eliminar_telefono_familiar(int id)
        {
            try
            {
                // id is an int, so it is appended without quotes or escaping.
                string query = "DELETE FROM TelefonoFamiliar WHERE id="+id;
                if (db.get_query(new TelefonoFamiliar(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al eliminar el telefono, favor de intentar más tarde.");
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("A ocurrido un error al eliminar el telefono, favor de intentar más tarde.");
            }
        }

        public void eliminar_telefono_familiar(string telefono)
        {
            try
            {
                // Deletes by number, removing every family row with that exact text; the int
                // overload above removes rows by id.
                string query = "DELETE FROM TelefonoFamiliar WHERE NoTelefono='" + escapar(telefono) + "'";
                if (db.get_query(new TelefonoFamiliar(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al eliminar el telefono, favor de intentar más tarde.");
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("A ocurrido un error al eliminar el telefono, favor de intentar más tarde.");
            }
        }

        public IEnumerable<TelefonoFamiliar> obtener_telefonos_fam()
        {
            // Cast rule as in obtener_polizas: the object from get_tabla must be an
            // IEnumerable<TelefonoFamiliar>, otherwise InvalidCastException propagates.
            return (IEnumerable<DB.Entities.TelefonoFamiliar>)db.get_tabla(new DB.Entities.TelefonoFamiliar());
        }

        #endregion
    }
}
