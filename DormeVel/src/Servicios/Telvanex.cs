/*
 * Service for NIP checks and vehicle telemetry: speed alarms, current location and movement
 * history. Each telemetry query needs the vehicle's VIN, taken from the locally stored policy
 * detail. When no detail is stored, it is first fetched and saved through
 * PolizaDetalle.guardarPolizaDetalle and then read back. Queries are refused when the detail's
 * conTelvanex is "NO", and codes "0" and "2" both throw with the server's mensaje. Database and
 * REST failures are rewrapped as ServiceException.
 */
using DormeVel.DB;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Rest;
using DormeVel.Rest.Modelo;
using DormeVel.Servicios.Informacion;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel.Servicios
{
    public class Telvanex : ITelvanex
    {
        /// <summary>
        /// Both stores and the PolizaDetalle instances created on demand share the one path given
        /// to the constructor, which is how a detail saved through PolizaDetalle can be read back
        /// by polizaDB.
        /// </summary>
        private ConfiguracionDB configuracion { get; }
        private PolizaDB polizaDB { get; }
        private string path { get; }

        public Telvanex(string path)
        {
            this.path = path;
            configuracion = new ConfiguracionDB(path);
            polizaDB = new PolizaDB(path);
        }
        /// <summary>
        /// True only when the stored NIP equals the given one by exact, case-sensitive comparison;
        /// a missing stored NIP throws ErrorObtenerNIP instead of returning false.
        /// </summary>
        public bool validaNip(string nip)
        {
            bool esValido = false;

            try
            {
                Nip NIP = configuracion.obtener_nip();
                if (NIP == null)
                    throw new ServiceException(ResX.RecursosApp.ErrorObtenerNIP);

                // Starting from false, the OR leaves the result equal to the comparison alone.
                esValido = esValido | (NIP.NIP.Equals(nip));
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

            return esValido;
        }

        /// <summary>
        /// Returns speed alarm entries for the vehicle; a successful call always yields a non-empty
        /// list, because null or empty results throw ErrorNoAlarmas.
        /// </summary>
        public async Task<List<Rest.Modelo.Telvanex.Velocidad>> consultaAlarmaVelocidad(string poliza, string inciso)
        {
            List<Rest.Modelo.Telvanex.Velocidad> datosVelocidad = null;

            try
            {
                DetallePoliza detalle = polizaDB.obtener_detalle_poliza(poliza, inciso);
                if (detalle == null)
                {
                    try
                    {
                        // Any failure while fetching or saving, including a server code other than
                        // "1", is replaced by the ErrorObtenerVIN message, and the underlying
                        // reason is dropped.
                        await new PolizaDetalle(path).guardarPolizaDetalle(poliza, inciso);
                        detalle = polizaDB.obtener_detalle_poliza(poliza, inciso);
                    }
                    catch (Exception e)
                    {
                        throw new ServiceException(ResX.RecursosApp.ErrorObtenerVIN);
                    }
                }

                // Exact, case-sensitive match on "NO"; any other value, including a different
                // casing, lets the query proceed.
                if (detalle.conTelvanex.Equals("NO"))
                {
                    throw new ServiceException(ResX.RecursosApp.ErrorNoTelvanex);
                }

                TelvanexREST telvanexREST = new TelvanexREST();
                // The VIN comes from the stored detail, not from the caller, so it reflects the
                // last saved copy.
                Rest.Modelo.Telvanex.ConsultaVelocidadRestResponse restResponse = await telvanexREST.consultaVelocidad(poliza, inciso, detalle.VIN);

                // Codes "0" and "2" are handled alike; any other code goes on to read respuesta.
                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }

                if (restResponse.codigo.Equals("2"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }

                datosVelocidad = restResponse.respuesta;

                if (datosVelocidad == null || datosVelocidad.Count == 0)
                {
                    throw new ServiceException(ResX.RecursosApp.ErrorNoAlarmas);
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

            return datosVelocidad;
        }

        /// <summary>
        /// Same VIN lookup and code handling as consultaAlarmaVelocidad, here for the vehicle's
        /// location; a null location throws ErrorNoGeolocalizacion, so a successful call never
        /// returns null.
        /// </summary>
        public async Task<Rest.Modelo.Telvanex.Geolocalizacion> consultaGeolocalizacion(string poliza, string inciso)
        {
            Rest.Modelo.Telvanex.Geolocalizacion geolocalizacion = null;

            try
            {
                DetallePoliza detalle = polizaDB.obtener_detalle_poliza(poliza, inciso);
                if (detalle == null)
                {
                    try
                    {
                        // Fetches and stores the detail, then reads it back from the store to get
                        // VIN and conTelvanex.
                        await new PolizaDetalle(path).guardarPolizaDetalle(poliza, inciso);
                        detalle = polizaDB.obtener_detalle_poliza(poliza, inciso);
                    }
                    catch (Exception e)
                    {
                        throw new ServiceException(ResX.RecursosApp.ErrorObtenerVIN);
                    }
                }

                if (detalle.conTelvanex.Equals("NO"))
                {
                    throw new ServiceException(ResX.RecursosApp.ErrorNoTelvanex);
                }

                TelvanexREST telvanexREST = new TelvanexREST();
                ConsultaGeolocalizacionRestResponse restResponse = await telvanexREST.consultaGeolocalizacion(poliza, inciso, detalle.VIN);

                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }

                if (restResponse.codigo.Equals("2"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }

                geolocalizacion = restResponse.respuesta;

                // The null check runs after both code checks, so it also catches a code "1" answer
                // that has no body.
                if (geolocalizacion == null)
                {
                    throw new ServiceException(ResX.RecursosApp.ErrorNoGeolocalizacion);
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


            return geolocalizacion;
        }

        /// <summary>
        /// Returns the vehicle's movement history as locations; as with the alarm query, null or
        /// empty results throw ErrorNoMovimientos, so success means at least one entry.
        /// </summary>
        public async Task<List<Rest.Modelo.Telvanex.Geolocalizacion>> consultaMovimientos(string poliza, string inciso)
        {
            List<Rest.Modelo.Telvanex.Geolocalizacion> geolocalizaciones = null;
            try
            {
                DetallePoliza detalle = polizaDB.obtener_detalle_poliza(poliza, inciso);
                if (detalle == null)
                {
                    try
                    {
                        await new PolizaDetalle(path).guardarPolizaDetalle(poliza, inciso);
                        detalle = polizaDB.obtener_detalle_poliza(poliza, inciso);
                    }
                    catch (Exception e)
                    {
                        throw new ServiceException(ResX.RecursosApp.ErrorObtenerVIN);
                    }
                }

                // Checked before any REST call, so vehicles marked "NO" never reach TelvanexREST.
                if (detalle.conTelvanex.Equals("NO"))
                {
                    throw new ServiceException(ResX.RecursosApp.ErrorNoTelvanex);
                }

                TelvanexREST telvanexREST = new TelvanexREST();
                Rest.Modelo.Telvanex.ConsultaMovimientosRestResponse restResponse = await telvanexREST.consultaMovimientos(poliza, inciso, detalle.VIN);

                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }

                // Code "2", which other services in this codebase use for no data, is surfaced
                // here with the server's own message rather than a resource message.
                if (restResponse.codigo.Equals("2"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }

                geolocalizaciones = restResponse.respuesta;

                if (geolocalizaciones == null || geolocalizaciones.Count == 0)
                {
                    throw new ServiceException(ResX.RecursosApp.ErrorNoMovimientos);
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

            return geolocalizaciones;
        }
    }
}
