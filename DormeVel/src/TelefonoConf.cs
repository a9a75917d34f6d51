/*
 * Manages the user's own phone number, keeping a local copy in ConfiguracionDB in step with the
 * server through ConfiguracionREST. Registering, editing and confirming a token each call the
 * server first and change the local record only when the reply code is "1". A code of "0" is
 * raised as a ServiceException with the server's message, and any other code leaves the database
 * untouched. Database and REST exceptions are rewrapped as ServiceException with the same message,
 * so callers handle one type. The local-only methods write the database without any server call.
 */
using System;
using System.Threading.Tasks;
using DormeVel.DB;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Rest;
using DormeVel.Rest.Modelo.Configuracion;

namespace DormeVel
{
    public class TelefonoConf : ITelefonoConf
    {
        /// <summary>
        /// Opened once per instance from the given path; every method here reads and writes through
        /// this same database object.
        /// </summary>
        private DormeVel.DB.ConfiguracionDB configuracion { get; }

        /// <summary>
        /// Kept so that solicitarToken can open a second TelefonoConf on the same database.
        /// </summary>
        private string path;
        public TelefonoConf(String path)
        {
            configuracion = new DormeVel.DB.ConfiguracionDB(path);
            this.path = path;
        }

        /// <summary>
        /// Returns the stored phone, or null when none is stored. Any failure while reading is
        /// replaced by a ServiceException with the phone-validation error, and the original message
        /// is dropped.
        /// </summary>
        public Telefono obtener_telefono()
        {
            try
            {
                Telefono telefono = configuracion.obtenerTelefono();
                if (telefono != null)
                {
                    return telefono;
                }
            }
            catch (Exception)
            {
                throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorValidarTelefono);
            }
            return null;
        }

        /// <summary>
        /// Returns true when no phone is stored yet and false when one exists. Read failures become
        /// the same ServiceException as in obtener_telefono.
        /// </summary>
        public bool validarTelefono()
        {
            bool resultado = false;
            try
            {
                if (configuracion.obtenerTelefono() == null)
                {
                    resultado = true;
                }
            }
            catch (Exception)
            {
                throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorValidarTelefono);
            }
            return resultado;
        }

        public async Task agregarTelefono(string telefono, string uuid)
        {
            try
            {
                RegistroTelefonoRestRequest request = new RegistroTelefonoRestRequest();
                request.telefono = telefono;
                request.uuid = uuid;

                ConfiguracionREST configuracionREST = new ConfiguracionREST();
                var response = await configuracionREST.registroTelefono(request);

                // The "0" check comes first, so a server refusal never reaches the database; only
                // on "1" is the number stored locally.
                if (response.codigo.Equals("0"))
                {
                    throw new ServiceException(response.mensaje);
                }
                else if (response.codigo.Equals("1"))
                {
                    this.configuracion.agregar_telefono(telefono);
                }
            }
            catch (ServiceException sE)
            {
                throw sE;
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (RestException r)
            {
                throw new ServiceException(r.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public async Task editarTelefono(string telefono, string uuid)
        {
            Telefono telefonoInfo = null;
            try
            {
                telefonoInfo = this.configuracion.obtenerTelefono();

                // Editing requires an existing local record; without one, the update error is
                // raised before any network call.
                if (telefonoInfo == null) throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorActualizarTelefono);

                // Submitting the number already stored is rejected locally with the existing-phone
                // error, so the server is never contacted for a change that changes nothing.
                if (telefonoInfo.NoTelefono.Equals(telefono)) throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorTelefonoExistente);

                ConfiguracionREST configuracionREST = new ConfiguracionREST();
                // Only the new number and the uuid are sent; the server is not told the old
                // number.
                var response = await configuracionREST.actualizaTelefono(telefono, uuid);

                if (response.codigo.Equals("0"))
                {
                    throw new ServiceException(response.mensaje);
                }
                else if (response.codigo.Equals("1"))
                {
                    this.configuracion.editar_telefono(telefono);
                }
            }
            catch (ServiceException sE)
            {
                throw sE;
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (RestException r)
            {
                throw new ServiceException(r.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public async Task confirmarToken(string token, string uuid)
        {
            try
            {
                ConfiguracionREST configuracionREST = new ConfiguracionREST();
                var response = await configuracionREST.confirmaToken(token, uuid);

                if (response.codigo.Equals("0")) throw new ServiceException(response.mensaje);

                if (response.codigo.Equals("1"))
                {
                    // Stores 1 as the confirmation flag, the exact value esConfirmado checks for.
                    this.configuracion.confirmar_telefono(1);
                }
            }
            catch (ServiceException sE)
            {
                throw sE;
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (RestException r)
            {
                throw new ServiceException(r.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// With no stored phone this throws instead of returning false. Otherwise it returns true
        /// only when Confirmado equals 1, so any other value, such as 0, reads as unconfirmed.
        /// </summary>
        public bool esConfirmado()
        {
            bool confirmado = false;
            try
            {
                Telefono telefono = configuracion.obtenerTelefono();
                if (telefono == null)
                    throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorObtenerConfirmacionTelefono);
                confirmado |= telefono != null && telefono.Confirmado == 1;
            }
            catch (ServiceException sE)
            {
                throw sE;
            }
            catch (Exception e)
            {
                throw e;
            }
            return confirmado;
        }

        public async Task solicitarToken(string uuid)
        {
            try
            {
                // The number is read through a fresh TelefonoConf on the same path, so a read
                // failure arrives as the phone-validation ServiceException. A stored phone is
                // needed here, since its NoTelefono is sent with the uuid.
                TelefonoConf telefonoConf = new TelefonoConf(this.path);
                Telefono telefono = telefonoConf.obtener_telefono();
                ConfiguracionREST configuracionREST = new ConfiguracionREST();
                var response = await configuracionREST.solicitaToken(uuid, telefono.NoTelefono);

                // Only a "0" reply is treated as an error; nothing is saved locally at this step.
                if (response.codigo.Equals("0")) throw new ServiceException(response.mensaje);
            }
            catch (ServiceException sE)
            {
                throw sE;
            }
            catch (RestException r)
            {
                throw new ServiceException(r.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Stores the number locally only, with no server registration or confirmation; a
        /// DatabaseException becomes a ServiceException.
        /// </summary>
        public void respladarTelefono(string telefono)
        {
            try
            {
                this.configuracion.agregar_telefono(telefono);
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (RestException r)
            {
                throw new ServiceException(r.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// This method and the two below follow agregarTelefono, confirmarTokenForAppleTest's
        /// counterpart confirmarToken, and editarTelefono respectively, but make no server call and
        /// write only to the local database.
        /// </summary>
        public void agregarTelefonoForAppleTest(string telefono)
        {
            try
            {
                this.configuracion.agregar_telefono(telefono);
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void confirmarTokenForAppleTest(string token)
        {
            try
            {
                // Marks the stored phone confirmed directly, without any token exchange with the
                // server.
                this.configuracion.confirmar_telefono(1);
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void editarTelefonoForAppleTest(string telefono)
        {
            Telefono telefonoInfo = null;
            try
            {
                telefonoInfo = this.configuracion.obtenerTelefono();

                if (telefonoInfo == null) throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorActualizarTelefono);

                // Keeps the same local guards as editarTelefono: a record must exist, and the new
                // number must differ from the stored one.
                if (telefonoInfo.NoTelefono.Equals(telefono)) throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorTelefonoExistente);

                this.configuracion.editar_telefono(telefono);
            }
            catch (ServiceException sE)
            {
                throw sE;
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (RestException r)
            {
                throw new ServiceException(r.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
