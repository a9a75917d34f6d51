/*
 * Service for policy payments and deductible payments over two REST clients, PagoPolizaREST and
 * PagoDeducibleREST. Query methods return respuesta on code "1", throw ServiceException with the
 * server's mensaje on "0" and return null on any other code. The two payment methods first read
 * the stored phone number through a TelefonoConf opened at the constructor's path and write it
 * into the request before sending. Unlike the other services, this one does not rewrap
 * RestException, which reaches callers as is.
 */
using DormeVel.DB;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Rest;
using DormeVel.Rest.Modelo.PagoDeducible;
using DormeVel.Rest.Modelo.PagoPoliza;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel.Servicios
{
    public class PolizaPago : IPolizaPago
    {
        /// <summary>
        /// Location of the local store, kept only so each payment call can open its own
        /// TelefonoConf.
        /// </summary>
        string path;

        public PolizaPago(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Queries payment information for a poliza and inciso through
        /// PagoPolizaREST.consultaPoliza; a null result means the server answered with a code other
        /// than "1" or "0".
        /// </summary>
        public async Task<Rest.Modelo.PagoPoliza.ConsultaPago> consultaPago(string poliza, string inciso)
        {
            Rest.Modelo.PagoPoliza.ConsultaPago consulta = null;
            try
            {
                PagoPolizaREST pagoPolizaREST = new PagoPolizaREST();
                Rest.Modelo.PagoPoliza.ConsultaPagoRestResponse restResponse = await pagoPolizaREST.consultaPoliza(poliza, inciso);
                if (restResponse.codigo.Equals("1"))//Todo está correcto
                {
                    consulta = restResponse.respuesta;
                }
                // Checked separately from "1" rather than as an else, but the two codes are
                // exclusive, so at most one branch runs.
                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (Exception e)
            {
                throw e;
            }
            return consulta;
        }

        public async Task<PolizaPagoDetalle> polizaPago(PolizaPagoRestRequest polizaPago)
        {
            PolizaPagoDetalle detalles = null;
            try
            {
                // The phone number comes from local storage, not from the caller, and overwrites
                // whatever telefono the request already held; the caller's request object is
                // changed in place.
                TelefonoConf telefonoConf = new TelefonoConf(path);
                Telefono telefono = telefonoConf.obtener_telefono();
                polizaPago.telefono = telefono.NoTelefono;
                PagoPolizaREST pagoPolizaREST = new PagoPolizaREST();
                PolizaPagoRestResponse restResponse = await pagoPolizaREST.polizaPago(polizaPago);
                if (restResponse.codigo.Equals("1"))//Todo está correcto
                {
                    detalles = restResponse.respuesta;
                }
                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }

            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (Exception e)
            {
                throw e;
            }

            return detalles;
        }

        /// <summary>
        /// Lists claims with deductibles for a poliza and inciso; null rather than an empty list is
        /// returned for codes other than "1" and "0".
        /// </summary>
        public async Task<List<DeducibleSiniestro>> ListaDeducible(string poliza, string inciso)
        {
            List<DeducibleSiniestro> deducibles = null;
            try
            {
                PagoDeducibleREST pagoPolizaREST = new PagoDeducibleREST();
                ListaSiniestrosRestResponse restResponse = await pagoPolizaREST.consultaListaSiniestros(poliza, inciso);
                if (restResponse.codigo.Equals("1"))//Todo está correcto
                {
                    deducibles = restResponse.respuesta;
                }
                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (Exception e)
            {
                throw e;
            }
            return deducibles;
        }

        /// <summary>
        /// Takes only a claim identifier, with no poliza or inciso, and queries its valuation
        /// through consultaValuacion.
        /// </summary>
        public async Task<ConsultaDeducible> ConsultaDeducible(string siniestro)
        {
            ConsultaDeducible consulta = null;
            try
            {
                PagoDeducibleREST pagoPolizaREST = new PagoDeducibleREST();
                Rest.Modelo.PagoDeducible.ConsultaPagoRestResponse restResponse = await pagoPolizaREST.consultaValuacion(siniestro);
                if (restResponse.codigo.Equals("1"))//Todo está correcto
                {
                    consulta = restResponse.respuesta;
                }
                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }
            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (Exception e)
            {
                throw e;
            }
            return consulta;
        }

        public async Task<ReciboDeducibleDetalle> DeduciblePago(ReciboDeducibleRestRequest deduciblePago)
        {
            ReciboDeducibleDetalle detalles = null;
            try
            {
                // Same phone injection as polizaPago: the stored number replaces
                // deduciblePago.telefono in place before the request is sent.
                TelefonoConf telefonoConf = new TelefonoConf(path);
                Telefono telefono = telefonoConf.obtener_telefono();
                deduciblePago.telefono = telefono.NoTelefono;
                PagoDeducibleREST pagoPolizaREST = new PagoDeducibleREST();
                ReciboDeducibleRestResponse restResponse = await pagoPolizaREST.deduciblePago(deduciblePago);
                // On code "1" the receipt detail is returned; code "0" throws, and any other code
                // returns null.
                if (restResponse.codigo.Equals("1"))//Todo está correcto
                {
                    detalles = restResponse.respuesta;
                }
                if (restResponse.codigo.Equals("0"))//Si es error
                {
                    throw new ServiceException(restResponse.mensaje);
                }

            }
            catch (ServiceException se)
            {
                throw se;
            }
            catch (Exception e)
            {
                throw e;
            }

            return detalles;
        }
    }
}
