/*
 * Manages the single security NIP kept in ConfiguracionDB together with its secret question and
 * answer: storing it, changing it after checking the old value, and removing it once the question
 * and answer match. Database errors are turned into ServiceException carrying the same message.
 */
using DormeVel.DB;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using System;
using System.Collections.Generic;

namespace DormeVel.Servicios.Configuracion
{
	/// <summary>
	/// Clase que provee servicios para acceder, verificar y restaurar el NIP de seguridad
	/// </summary>
	public class NIPConf : INIPConf
	{
		private ConfiguracionDB configuracion{ get;  }

		public NIPConf (string path)
		{
			configuracion = new ConfiguracionDB (path);
		}

		public IEnumerable<Preguntas> obtenerPreguntas ()
		{
			IEnumerable<Preguntas> preguntas = null;
			try 
			{
				// Any failure, including a database one, becomes ServiceException with the
				// resource message.
				preguntas = configuracion.obtener_preguntas ();
			}
			catch (Exception e) 
			{
				throw new ServiceException(ResX.RecursosApp.ErrorObtenerPreguntas);
			}
			return preguntas;
		}

		public void agregarNIP (string nip, string pregunta, string respuesta)
		{
			try 
			{
				configuracion.agregar_nip (nip, pregunta, respuesta);
			}
			catch(DatabaseException e)
			{
				throw new ServiceException (e.Message);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void editarNIP (string nip_anterior, string nuevo_nip)
		{
			try 
			{
				// The stored NIP must equal nip_anterior exactly; on a mismatch ServiceException
				// is thrown and the NIP is left unchanged.
				if (configuracion.obtener_nip ().NIP.Equals (nip_anterior) == false) 
				{
                    throw new ServiceException(ResX.RecursosApp.ErrorNIPIncorrecto);
				}
				configuracion.editar_nip (nuevo_nip);
			}
			catch(ServiceException e)
			{
				throw e;
			}
			catch(DatabaseException e)
			{
				throw new ServiceException (e.Message);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public bool restaurarNIP(string pregunta_secreta, string respuesta_secreta)
		{
			bool restore = false;
			try 
			{
				Nip nip = configuracion.obtener_nip ();
				// Both question and answer must match the stored ones with an exact,
				// case-sensitive comparison before the NIP is deleted, so the method either
				// returns true or throws.
				if (nip.Pregunta.Equals (pregunta_secreta) == false || nip.Respuesta.Equals (respuesta_secreta) == false) 
				{
					throw new ServiceException(ResX.RecursosApp.ErrorPreguntaRespuesta);
				}
				configuracion.eliminar_nip ();
				restore = true;
			}
			catch(ServiceException e)
			{
				throw e;
			}
			catch(DatabaseException e)
			{
				throw new ServiceException (e.Message);
			}
			catch(Exception e)
			{
				throw e;
			}
			return restore;
		}

		public bool validaNIP()
		{
			bool valido = false;
			try 
			{
				// True only when no NIP is stored; an existing NIP gives false.
				if (configuracion.obtener_nip () == null) 
				{
					valido = true;
				}
			}
			catch(Exception e)
			{
				throw new ServiceException(ResX.RecursosApp.ErrorValidarNIP);
			}
			return valido;
		}
	}
}
