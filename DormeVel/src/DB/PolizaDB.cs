/*
 * Stores and reads the detail of a policy: the DetallePoliza row plus its coverages (Coberturas)
 * and receipts (Recibos), all matched by the Poliza and Inciso text, and queries and renewal
 * updates on the Poliza table. guardar_detalle_poliza turns the given Cobertura and Recibo objects
 * into local entities and saves them after the detail row. The delete methods each clear one
 * table, so removing a policy's stored detail completely takes all three calls. Lookups build SQL
 * with values passed through escapar, and errors are rethrown as DatabaseException with a Spanish
 * message.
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
    public class PolizaDB
    {
        /// <summary>
        /// Built once in the constructor and shared by every method of this instance.
        /// </summary>
        private BDUtil db { get; }
        public PolizaDB(string path)
        {
            db = new DormeVel.Util.BDUtil(path);
        }

        /// <summary>
        /// Same quote doubling as in the other DB classes: a'b becomes a''b, and a null becomes ''
        /// once concatenated into the query.
        /// </summary>
        private static string escapar(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }


        /// <summary>
        /// Guardar detalle de poliza
        /// </summary>
        /// <param name="poliza"></param>
        /// <param name="inciso"></param>
        /// <param name="fecha_contrato"></param>
        /// <param name="fecha_expiracion"></param>
        /// <param name="modelo"></param>
        /// <param name="anio"></param>
        /// <param name="marca"></param>
        /// <param name="placas"></param>
        /// <param name="vin"></param>
        /// <param name="asegurado"></param>
        /// <param name="ultimaActualizacion"></param>
        public void guardar_detalle_poliza(string poliza, string inciso, string fecha_contrato,
         string fecha_expiracion, string modelo, string anio,
         string marca, string placas, string vin, string asegurado,
         string ultimaActualizacion, string con_telvanex, string descripcion_vehiculo,
         IEnumerable<Cobertura> coberturas, IEnumerable<Recibo> recibos)
        {
            try
            {
                DetallePoliza detalle_poliza = new DetallePoliza(poliza, inciso, fecha_contrato,
                                        fecha_expiracion, modelo, anio, marca,
                                        placas, vin, asegurado, ultimaActualizacion, con_telvanex, descripcion_vehiculo);

                // Coverages and receipts are saved only when guardar returns non-zero for the
                // detail row; a result of 0 skips them without raising an error.
                int response = db.guardar(detalle_poliza);
                if (response != 0)
                {
                    // A null collection is skipped; an empty one saves nothing.
                    if (coberturas != null)
                    {
                        foreach (Cobertura coberura in coberturas)
                        {
                            // Each coverage is stored under the given poliza and inciso, not under
                            // the detail row's id; the source item's id is passed as the last
                            // argument.
                            Coberturas cobertura = new Coberturas(poliza, inciso, coberura.cobertura, coberura.deducible,
                                            coberura.sumaAseg, coberura.id);
                            db.guardar(cobertura);
                        }
                    }
                    if (recibos != null)
                    {
                        foreach (Recibo recibo in recibos)
                        {
                            // Receipt fields are copied in the order the Recibos constructor takes
                            // them, again keyed by poliza and inciso.
                            Recibos recibo_local = new Recibos(poliza, inciso, recibo.endoso, recibo.fechaVencimiento,
                                            recibo.importe, recibo.numero, recibo.fechaPago, recibo.estado, recibo.fechaRealPago);
                            db.guardar(recibo_local);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // No transaction is opened here: if a later insert throws, the rows already saved
                // stay in place and the caller only sees this message.
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al guardar el detalle de poliza, favor de intentar más tarde.");
            }
        }

        /// <summary>
        /// Obtener detalle de poliza guardado en la base de datos
        /// </summary>
        /// <param name="poliza"></param>
        /// <param name="inciso"></param>
        /// <returns></returns>
        public DetallePoliza obtener_detalle_poliza(string poliza, string inciso)
        {
            try
            {
                // Returns only the first match; the insert above does no duplicate check, so a
                // pair saved twice leaves later rows unread here.
                string query = "SELECT * FROM DetallePoliza WHERE Poliza = '" + escapar(poliza) + "' AND Inciso = '" + escapar(inciso) + "'";
                // The cast needs the object from get_query to be an IEnumerable<DetallePoliza>; a
                // failed cast is reported as a DatabaseException.
                IEnumerable<DetallePoliza> lista_detalle = (IEnumerable<DB.Entities.DetallePoliza>)db.get_query(new DB.Entities.DetallePoliza(), query);
                if (lista_detalle.Count() == 0)
                {
                    return null;
                }
                return lista_detalle.ElementAt(0);
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al consultar el detalle de poliza, favor de intentar más tarde.");
            }
        }

        /// <summary>
        /// Obtener Cobertura guardada en la base de datos
        /// </summary>
        /// <param name="poliza"></param>
        /// <param name="inciso"></param>
        /// <returns></returns>
        public List<Coberturas> obtener_cobertura(string poliza, string inciso)
        {
            // Starts empty, so a policy with no coverages yields an empty list, unlike the
            // CatalogoDB readers that return null.
            List<Coberturas> lista = new List<Coberturas>();
            try
            {
                string query = "SELECT * FROM Coberturas WHERE Poliza = '" + escapar(poliza) + "' AND Inciso = '" + escapar(inciso) + "'";
                // Each row is cast to Coberturas by the foreach; an element of another type throws
                // and is reported as a DatabaseException.
                foreach (Coberturas cobertura in db.get_query(new DB.Entities.Coberturas(), query))
                {
                    lista.Add(cobertura);
                }
                return lista;
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al consultar las coberturas, favor de intentar más tarde.");
            }
        }

        /// <summary>
        /// Obtener Recibos guardados en la base de datos
        /// </summary>
        /// <param name="poliza"></param>
        /// <param name="inciso"></param>
        /// <returns></returns>
        public List<Recibos> obtener_recibos(string poliza, string inciso)
        {
            // Starts empty, so no matching receipts gives an empty list rather than null.
            List<Recibos> lista = new List<Recibos>();
            try
            {
                string query = "SELECT * FROM Recibos WHERE Poliza = '" + escapar(poliza) + "' AND Inciso = '" + escapar(inciso) + "'";
                foreach (Recibos recibo in db.get_query(new DB.Entities.Recibos(), query))
                {
                    lista.Add(recibo);
                }
                return lista;
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al consultar los recibos, favor de intentar más tarde.");
            }
        }

        /// <summary>
        /// Eliminar detalle poliza
        /// </summary>
        /// <param name="poliza"></param>
        /// <param name="inciso"></param>
        public void eliminar_detalle_poliza(string poliza, string inciso)
        {
            try
            {
                // Removes only the DetallePoliza row; coverages and receipts need
                // eliminar_cobertura and eliminar_recibos.
                string query = "DELETE FROM DetallePoliza WHERE Poliza = '" + escapar(poliza) + "' AND Inciso = '" + escapar(inciso) + "'";
                if (db.get_query(new DB.Entities.DetallePoliza(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al eliminar el detalle de poliza, favor de intentar más tarde.");
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al eliminar el detalle de poliza, favor de intentar más tarde.");
            }
        }

        /// <summary>
        /// Eliminar cobertura
        /// </summary>
        /// <param name="poliza"></param>
        /// <param name="inciso"></param>
        public List<Coberturas> eliminar_cobertura(string poliza, string inciso)
        {
            List<Coberturas> lista = new List<Coberturas>();
            try
            {
                string query = "DELETE FROM Coberturas WHERE Poliza = '" + escapar(poliza) + "' AND Inciso = '" + escapar(inciso) + "'";
                // Success is judged by a non-null result from get_query; the exception thrown on
                // null is caught below and replaced by that catch's message.
                if (db.get_query(new DB.Entities.Coberturas(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al eliminar las coberturas, favor de intentar más tarde.");
                }
                return lista;
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al eliminar las coberturas, favor de intentar más tarde.");
            }
        }

        /// <summary>
        /// Eliminar Recibos
        /// </summary>
        /// <param name="poliza"></param>
        /// <param name="inciso"></param>
        public void eliminar_recibos(string poliza, string inciso)
        {
            try
            {
                // Deletes every receipt row for this pair.
                string query = "DELETE FROM Recibos WHERE Poliza = '" + escapar(poliza) + "' AND Inciso = '" + escapar(inciso) + "'";
                if (db.get_query(new DB.Entities.Recibos(), query) == null)
                {
                    throw new DormeVel.Exceptions.DatabaseException("Error al eliminar los recibos, favor de intentar más tarde.");
                }
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al eliminar los recibos, favor de intentar más tarde.");
            }
        }

        /// <summary>
        /// Obtener Poliza guardada en la base de datos
        /// </summary>
        /// <param name="plz"></param>
        /// <param name="inciso"></param>
        /// <returns></returns>
        public PolizaConf obtenerPoliza(string plz, string inciso)
        {
            try
            {
                // Returns the first Poliza row matching both Poliza and Inciso, or null when none
                // matches.
                string query = "SELECT * FROM Poliza WHERE Poliza = '" + escapar(plz) + "' AND Inciso = '" + escapar(inciso) + "'";
                IEnumerable<PolizaConf> lista_polizas = (IEnumerable<DB.Entities.PolizaConf>)db.get_query(new DB.Entities.PolizaConf(), query);
                if (lista_polizas.Count() == 0)
                {
                    return null;
                }
                return lista_polizas.ElementAt(0);
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al consultar el detalle de poliza, favor de intentar más tarde.");
            }
        }

        public void editar_renovada(string poliza, string inciso, int renovada, string polizaRenovada)
        {
            try
            {
                // Renovada is written as a quoted number and RenovadaPor as the escaped new policy
                // number, on every row matching poliza and inciso. Example: editar_renovada("A",
                // "1", 1, "B") marks policy A, inciso 1, as renewed by B.
                string query = "UPDATE Poliza SET Renovada = '" + renovada + "', RenovadaPor = '" + escapar(polizaRenovada) + "' WHERE Poliza = '" + escapar(poliza) + "' AND Inciso = '" + escapar(inciso) + "'";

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

        public PolizaConf obtenerPolizaAnteriorRenovada(string plz)
        {
            try
            {
                // Follows that link backwards: after the example above,
                // obtenerPolizaAnteriorRenovada("B") returns the row of policy A. Only RenovadaPor
                // is matched, not the inciso, and the first match wins.
                string query = "SELECT * FROM Poliza WHERE RenovadaPor = '" + escapar(plz) + "'";
                IEnumerable<PolizaConf> lista_polizas = (IEnumerable<DB.Entities.PolizaConf>)db.get_query(new DB.Entities.PolizaConf(), query);
                if (lista_polizas.Count() == 0)
                {
                    return null;
                }
                return lista_polizas.ElementAt(0);
            }
            catch (Exception)
            {
                throw new DormeVel.Exceptions.DatabaseException("Ocurrio un error al consultar el detalle de poliza, favor de intentar más tarde.");
            }
        }

    }
}
