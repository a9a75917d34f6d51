/*
 * Copies the stored policies, phone, family phones and NIP from one database path to another in
 * two steps. The constructor binds the conf objects to the source path, and initDB reads that data
 * into fields on a background task. copiarDB then rebinds the conf objects to a new path and
 * writes the held data there, so it depends on initDB having finished first. Exceptions in either
 * step are caught and discarded, so neither task reports failure.
 */
using DormeVel.DB;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Servicios.Configuracion;
using DormeVel.Modelo.Configuracion;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PolizaConf = DormeVel.Servicios.Configuracion.PolizaConf;

namespace DormeVel.Util
{
    public class RespaldarBD
    {
        private string path;
        private IPolizaConf polizaConf;
        private TelefonoConf telefonoConf;
        private TelefonoFamiliarConf telefonoFamConf;
        private ConfiguracionDB configuracion;
        private NIPConf nipConf;
        /// <summary>
        /// These snapshot fields are filled by mantenerDatos and read by guardarDatos; they stay
        /// null until initDB has run.
        /// </summary>
        private List<Poliza> polizas;
        private Telefono telefono;
        private List<TelefonoFamiliar> telefonosFam;
        private Nip nip;

        public RespaldarBD(string path)
        {
            this.path = path;
            polizaConf = new PolizaConf(path);
            telefonoConf = new TelefonoConf(path);
            telefonoFamConf = new TelefonoFamiliarConf(path);
            configuracion = new ConfiguracionDB(path);
            nipConf = new NIPConf(path);
        }

        /// <summary>
        /// Runs mantenerDatos on the thread pool; await this task before calling copiarDB.
        /// </summary>
        public Task initDB()
        {
            return Task.Run(() =>
            {
                mantenerDatos();
            });
        }

        /// <summary>
        /// The parameter shadows the path field, so data goes to the argument's location.
        /// </summary>
        public Task copiarDB(string path)
        {
            return Task.Run(() =>
            {
                guardarDatos(path);
            });
        }

        private void mantenerDatos()
        {
            try
            {
                polizas = polizaConf.obtenerPolizas();
                telefono = telefonoConf.obtener_telefono();
                telefonosFam = telefonoFamConf.obtener_telefonos_familiares();
                nip = configuracion.obtener_nip();
            }
            catch (DatabaseException e) { }
            catch (Exception e) { }
        }

        private void guardarDatos(string pathh)
        {
            try
            {
                // After this rebinding the instance reads and writes the new location, not the
                // constructor's path.
                polizaConf = new PolizaConf(pathh);
                telefonoConf = new TelefonoConf(pathh);
                telefonoFamConf = new TelefonoFamiliarConf(pathh);
                configuracion = new ConfiguracionDB(pathh);
                nipConf = new NIPConf(pathh);
                // Null polizas, left by a failed initDB, throws here; one shared try means any
                // exception skips every later step.
                if (polizas.Count > 0)
                {
                    foreach (var poliza in polizas)
                    {
                        polizaConf.respladarPoliza(poliza);
                    }
                }
                if (telefono != null)
                {
                    telefonoConf.respladarTelefono(telefono.NoTelefono);
                    // The confirmed flag is copied separately because respladarTelefono receives
                    // only the number.
                    configuracion.confirmar_telefono(telefono.Confirmado);
                }

                if (telefonosFam.Count > 0)
                {
                    foreach (var telefonoFam in telefonosFam)
                    {
                        telefonoFamConf.respaldarTelefonoFamiliar(telefonoFam.NoTelefono);
                    }
                }

                if (nip != null)
                {
                    nipConf.agregarNIP(nip.NIP,nip.Pregunta,nip.Respuesta);
                }
            }
            catch (DatabaseException e) { }
            catch (Exception e) { }
        }

    }
}
