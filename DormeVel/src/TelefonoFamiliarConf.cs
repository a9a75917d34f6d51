/*
 * Manages a list of family phone numbers, mirroring each server change in a local ConfiguracionDB
 * list. Adding, editing and deleting call ConfiguracionREST first and update the database only on
 * a reply code of "1". A code of "0" becomes a ServiceException with the server's message, and
 * other codes change nothing. Local records are addressed by numeric id, while the server is
 * addressed by the number itself. Database and REST errors are rewrapped as ServiceException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DormeVel.DB;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Rest;
using DormeVel.Rest.Modelo.Configuracion;

namespace DormeVel
{
    public class TelefonoFamiliarConf : ITelefonoFamiliarConf
    {
        /// <summary>
        /// Every method shares this one database object, opened from the path given to the
        /// constructor.
        /// </summary>
        private DormeVel.DB.ConfiguracionDB configuracion { get; }

        public TelefonoFamiliarConf(String path)
        {
            configuracion = new DormeVel.DB.ConfiguracionDB(path);
        }

        public async Task agregarTelefonoFamiliar(string telefono, string uuid)
        {
            try
            {
                RegistroTelefonoRestRequest request = new RegistroTelefonoRestRequest();
                request.telefono = telefono;
                request.uuid = uuid;

                ConfiguracionREST configuracionREST = new ConfiguracionREST();
                var response = await configuracionREST.registroTelefonoFamiliar(request);

                if (response.codigo.Equals("0"))
                {
                    throw new ServiceException(response.mensaje);
                }
                else if (response.codigo.Equals("1"))
                {
                    // The local record is built from the number alone and added only after the
                    // server accepts it.
                    TelefonoFamiliar telefonoFamiliar = new TelefonoFamiliar(telefono);
                    this.configuracion.agregar_telefono_familiar(telefonoFamiliar);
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

        public async Task editarTelefonoFamiliar(int id, string telefono, string uuid)
        {
            TelefonoFamiliar telefonoInfo = null;
            try
            {
                // A linear search of the stored family phones for the given id; the first match
                // wins. With no match, the update error is raised before the server is contacted.
                foreach (TelefonoFamiliar tel in this.configuracion.obtener_telefonos_fam())
                {
                    if (tel.id == id)
                    {
                        telefonoInfo = tel;
                        break;
                    }
                }

                if (telefonoInfo == null) throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorActualizarTelefono);

                // A new number equal to the stored one for that id is rejected locally with the
                // existing-phone error.
                if (telefonoInfo.NoTelefono.Equals(telefono)) throw new ServiceException(DormeVel.ResX.RecursosApp.ErrorTelefonoExistente);

                ConfiguracionREST configuracionREST = new ConfiguracionREST();
                // Both the old and the new number go to the server, with the old one read from the
                // stored record; on success, the local row with that id is updated.
                var response = await configuracionREST.actualizaTelefonoFamiliar(telefonoInfo.NoTelefono, telefono, uuid);

                if (response.codigo.Equals("0"))
                {
                    throw new ServiceException(response.mensaje);
                }
                else if (response.codigo.Equals("1"))
                {
                    this.configuracion.editar_telefono_familiar(id, telefono);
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

        public async Task eliminarTelefonoFamiliar(int id, string telefono, string uuid)
        {
            try
            {
                ConfiguracionREST configuracionREST = new ConfiguracionREST();
                // The server entry is chosen by telefono and the local row by id. The method does
                // not check these against each other, so the caller must pass an id and a number
                // from the same record.
                var response = await configuracionREST.eliminaTelefonoFamiliar(telefono, uuid);

                if (response.codigo.Equals("0")) throw new ServiceException(response.mensaje);

                if (response.codigo.Equals("1"))
                {
                    this.configuracion.eliminar_telefono_familiar(id);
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
        /// Copies the stored family phones into a new list, so adding to or removing from the
        /// returned list does not touch the stored collection. An empty store gives an empty list.
        /// </summary>
        public List<TelefonoFamiliar> obtener_telefonos_familiares()
        {
            List<TelefonoFamiliar> telefonos = new List<TelefonoFamiliar>();
            try
            {
                foreach (TelefonoFamiliar telefonoFamiliar in this.configuracion.obtener_telefonos_fam())
                {
                    telefonos.Add(telefonoFamiliar);
                }
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (Exception e)
            {
                throw e;
            }
            return telefonos;
        }

        /// <summary>
        /// Stores a family number locally only, with no server registration; database failures
        /// become ServiceException.
        /// </summary>
        public void respaldarTelefonoFamiliar(string telefono)
        {
            try
            {
                TelefonoFamiliar telefonoFamiliar = new TelefonoFamiliar(telefono);
                this.configuracion.agregar_telefono_familiar(telefonoFamiliar);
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
    }
}
