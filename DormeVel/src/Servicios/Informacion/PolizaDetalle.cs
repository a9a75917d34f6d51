/*
 * Service for policy details, coverages, receipts and claims that combines a local PolizaDB store,
 * opened at the given path, with PolizaREST queries. Detail lookups read the local store first and
 * fall back to the remote service. What the service returns is saved together with its coverages
 * and receipts, so later coverage and receipt reads can be served locally. Claim queries go only
 * to the remote service. Response codes follow one pattern: "1" is data, "0" is an error with the
 * server's mensaje and "2" means nothing to show; DatabaseException and RestException are
 * rewrapped as ServiceException.
 */
using DormeVel.DB;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.ResX;
using DormeVel.Rest;
using DormeVel.Rest.Modelo.Poliza;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel.Servicios.Informacion
{
    public class PolizaDetalle : IPolizaDetalle
    {
        /// <summary>
        /// Opened once per instance from the constructor's path and reused by every method; this
        /// store is the only state the class keeps.
        /// </summary>
        private PolizaDB polizaDB { get; }

        public PolizaDetalle(string path)
        {
            polizaDB = new PolizaDB(path);
        }

        /// <summary>
        /// Fetches the detail remotely and saves it, with coverages and receipts, without checking
        /// whether a local copy already exists. A code other than "1" throws a plain Exception
        /// rather than ServiceException, and REST or database errors pass out unwrapped because
        /// nothing is caught here.
        /// </summary>
        public async Task guardarPolizaDetalle(string poliza, string inciso)
        {
            PolizaREST polizaRest = new PolizaREST();
            ConsultaPolizaRestResponse ress = await polizaRest.consultaPoliza(poliza, inciso);
            if (ress.codigo.Equals("1"))
            {
                Rest.Modelo.Poliza.PolizaDetalle detalle = ress.respuesta;
                DateTime now = DateTime.Now;
                // Built field by field from local time with no zero padding: day 5, month 3 at
                // 09:07:03 gives "5/3/<year> 9:7:3".
                string fecha = now.Day.ToString() + "/" + now.Month.ToString() + "/" + now.Year.ToString() + " " + now.Hour.ToString() + ":" + now.Minute.ToString() + ":" + now.Second.ToString();
                polizaDB.guardar_detalle_poliza(detalle.poliza, detalle.inciso, detalle.contratacion, detalle.vencimiento, detalle.modelo, detalle.anio,
                    detalle.marca, detalle.placas, detalle.vin, detalle.nombreAsegurado, fecha, detalle.conTelvanex, detalle.descripcionAuto, detalle.coberturas, detalle.recibos);
            }
            else
            {
                throw new Exception(RecursosApp.ErrorServicioREST);
            }
        }
        /// <summary>
        /// Cache-first lookup: a locally stored detail is returned as is without contacting the
        /// server, so its contents stay as of the last save until refreshPolizaDetalle runs.
        /// </summary>
        public async Task<DetallePoliza> obtenerPolizaDetalle(string poliza, string inciso)
        {
            DetallePoliza detallePoliza;
            try
            {
                detallePoliza = polizaDB.obtener_detalle_poliza(poliza, inciso);
                if (detallePoliza == null)
                {
                    PolizaREST polizaRest = new PolizaREST();
                    ConsultaPolizaRestResponse ress = await polizaRest.consultaPoliza(poliza, inciso);
                    if (ress.codigo.Equals("1"))
                    {
                        DateTime now = DateTime.Now;
                        string fecha = now.Day.ToString() + "/" + now.Month.ToString() + "/" + now.Year.ToString() + " " + now.Hour.ToString() + ":" + now.Minute.ToString() + ":" + now.Second.ToString();

                        Rest.Modelo.Poliza.PolizaDetalle detalle = ress.respuesta;

                        //POPULA BASE DE DATOS
                        polizaDB.guardar_detalle_poliza(detalle.poliza, detalle.inciso, detalle.contratacion, detalle.vencimiento,
                            detalle.modelo, detalle.anio, detalle.marca, detalle.placas, detalle.vin, detalle.nombreAsegurado, fecha, detalle.conTelvanex, detalle.descripcionAuto,
                            detalle.coberturas, detalle.recibos);
                        // Built from the same values just saved, including the same fecha, so the
                        // returned object matches the stored row; coverages and receipts are saved
                        // but are not part of this object.
                        detallePoliza = new DetallePoliza(detalle.poliza, detalle.inciso, detalle.contratacion, detalle.vencimiento,
                            detalle.modelo, detalle.anio, detalle.marca, detalle.placas, detalle.vin, detalle.nombreAsegurado, fecha, detalle.conTelvanex, detalle.descripcionAuto);
                    }
                    // Code "0" throws with the server message; any other code, such as "2", leaves
                    // detallePoliza null, and the method returns null.
                    if (ress.codigo.Equals("0"))
                    {
                        throw new ServiceException(ress.mensaje);
                    }
                }
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (DatabaseException dbe)
            {
                throw new ServiceException(dbe.Message);
            }
            catch (RestException re)
            {
                throw new ServiceException(re.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
            return detallePoliza;
        }
        /// <summary>
        /// Reads coverages from the local store only; they exist there once a detail has been saved
        /// through one of the save paths in this class, and nothing here fetches them remotely.
        /// </summary>
        public List<Coberturas> obtenerCoberturas(string poliza, string inciso)
        {
            List<Coberturas> coberturas = null;
            try
            {
                coberturas = polizaDB.obtener_cobertura(poliza, inciso);
            }
            catch (DatabaseException dbe)
            {
                throw new ServiceException(dbe.Message);
            }
            catch (Exception e)
            {
                throw e;
            }

            return coberturas;
        }
        public List<Recibos> obtenerRecibos(string poliza, string inciso)
        {
            List<Recibos> recibos = null;
            try
            {
                recibos = polizaDB.obtener_recibos(poliza, inciso);
                // An empty list is reported as an error rather than returned, so a successful call
                // always yields at least one receipt.
                if (recibos.Count == 0)
                {
                    throw new ServiceException(RecursosApp.ErrorNoRecibos);
                }
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (DatabaseException dbe)
            {
                throw new ServiceException(dbe.Message);
            }
            catch (Exception e)
            {
                throw e;
            }

            return recibos;
        }

        public Task<List<Recibos>> consultaRecibos(string poliza, string inciso)
        {
            // Runs the synchronous local read on a pool thread so callers can await it; any
            // ServiceException surfaces when the task is awaited.
            return Task.Run(() => obtenerRecibos(poliza, inciso));
        }

        /// <summary>
        /// Maps codes to outcomes: "1" returns the list, "2" throws the no-claims resource message,
        /// "0" throws the server message, and any other code returns null.
        /// </summary>
        public async Task<List<Siniestro>> consultaSiniestros(string poliza, string inciso)
        {
            List<Siniestro> siniestros = null;
            try
            {
                PolizaREST polizaRest = new PolizaREST();
                ConsultaSiniestroRestResponse restResponse = await polizaRest.consultaSiniestro(poliza, inciso);
                if (restResponse.codigo.Equals("1"))
                {
                    siniestros = restResponse.respuesta;
                }
                else if (restResponse.codigo.Equals("2"))//No hay información que mostrar
                {
                    throw new ServiceException(RecursosApp.ErrorNoSiniestros);
                }
                else if (restResponse.codigo.Equals("0"))
                {
                    throw new ServiceException(restResponse.mensaje);
                }
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (RestException re)
            {
                throw new ServiceException(re.Message);
            }
            catch (Exception e)
            {
                throw e;
            }

            return siniestros;
        }

        /// <summary>
        /// Checks "0" and "2" first; every other code, not only "1", falls through and returns
        /// respuesta as the result.
        /// </summary>
        public async Task<DetalleSiniestro> consultaDetalleSiniestros(string poliza, string inciso, string reporte)
        {
            DetalleSiniestro siniestros = null;
            try
            {
                PolizaREST polizaRest = new PolizaREST();
                DetalleSiniestroRestResponse restResponse = await polizaRest.detalleSiniestro(poliza, inciso, reporte);
                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }

                if (restResponse.codigo.Equals("2"))
                {
                    throw new ServiceException(RecursosApp.ErrorNoDetalleSiniestro);
                }

                siniestros = restResponse.respuesta;
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (RestException re)
            {
                throw new ServiceException(re.Message);
            }
            catch (Exception e)
            {
                throw e;
            }

            return siniestros;
        }

        /// <summary>
        /// Forces a remote reload of the detail. The local copy is read first, outside the try, so
        /// when the server answers with a code other than "1" or "0" the previous local detail, or
        /// null, is returned. A database error from this first read is not rewrapped.
        /// </summary>
        public async Task<DetallePoliza> refreshPolizaDetalle(string poliza, string inciso)
        {
            DetallePoliza detallePoliza = polizaDB.obtener_detalle_poliza(poliza, inciso);
            try
            {
                PolizaREST polizaRest = new PolizaREST();
                ConsultaPolizaRestResponse ress = await polizaRest.consultaPoliza(poliza, inciso);//actualizar las info
                _ = await polizaRest.consultaPoliza(poliza, inciso);
                if (ress.codigo.Equals("1"))
                {
                    DateTime now = DateTime.Now;
                    string fecha = now.Day.ToString() + "/" + now.Month.ToString() + "/" + now.Year.ToString() + " " + now.Hour.ToString() + ":" + now.Minute.ToString() + ":" + now.Second.ToString();
                    // On success the three local tables for this poliza and inciso are cleared
                    // before saving, so coverages and receipts that the server no longer lists do
                    // not remain beside the new detail.
                    Rest.Modelo.Poliza.PolizaDetalle detalle = ress.respuesta;

                    //ELIMINAR LOS DATOS DEBASE DE DATOS
                    polizaDB.eliminar_cobertura(poliza, inciso);
                    polizaDB.eliminar_recibos(poliza, inciso);
                    polizaDB.eliminar_detalle_poliza(poliza, inciso);

                    //POPULA BASE DE DATOS
                    polizaDB.guardar_detalle_poliza(detalle.poliza, detalle.inciso, detalle.contratacion, detalle.vencimiento,
                        detalle.modelo, detalle.anio, detalle.marca, detalle.placas, detalle.vin, detalle.nombreAsegurado, fecha,
                        detalle.conTelvanex, detalle.descripcionAuto, detalle.coberturas, detalle.recibos);
                    // Replaces the cached object read at the start with one built from the fresh
                    // response and the new timestamp.
                    detallePoliza = new DetallePoliza(detalle.poliza, detalle.inciso, detalle.contratacion, detalle.vencimiento,
                        detalle.modelo, detalle.anio, detalle.marca, detalle.placas, detalle.vin, detalle.nombreAsegurado, fecha,
                        detalle.conTelvanex, detalle.descripcionAuto);
                }
                if (ress.codigo.Equals("0"))
                {
                    throw new ServiceException(ress.mensaje);
                }
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (DatabaseException dbe)
            {
                throw new ServiceException(dbe.Message);
            }
            catch (RestException re)
            {
                throw new ServiceException(re.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
            return detallePoliza;
        }

        /// <summary>
        /// Looks up an open claim. Code "1" with an empty reporte is treated as no open claim, and
        /// "2" throws the no-claim-generated message. Code "0" throws ReporteAbiertoException with
        /// the server message instead of ServiceException, so callers can tell that case apart. Any
        /// other code returns null.
        /// </summary>
        public async Task<Siniestro> consultaSiniestroAbierto(string poliza, string inciso)
        {
            Siniestro siniestro = null;
            try
            {
                PolizaREST polizaRest = new PolizaREST();
                ConsultaSiniestroAbiertoRestResponse restResponse = await polizaRest.consultaSiniestroAbierto(poliza, inciso);
                if (restResponse.codigo.Equals("1"))
                {
                    if (string.IsNullOrEmpty(restResponse.respuesta.reporte))
                    {
                        throw new ServiceException(RecursosApp.ErrorNoSiniestroAbierto);
                    }
                    siniestro = restResponse.respuesta;
                }
                else if (restResponse.codigo.Equals("2"))//No hay información que mostrar
                {
                    throw new ServiceException(RecursosApp.ErrorNoSiniestroGenerado);
                }
                else if (restResponse.codigo.Equals("0"))
                {
                    throw new ReporteAbiertoException(restResponse.mensaje);
                }
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (ReporteAbiertoException ree)
            {
                // Rethrown as its own type, not rewrapped, so the distinction made above reaches
                // the caller.
                throw ree;
            }
            catch (RestException re)
            {
                throw new ServiceException(re.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
            return siniestro;
        }
    }
}
