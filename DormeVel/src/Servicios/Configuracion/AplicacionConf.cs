/*
 * Keeps app-level settings in sync between the local ConfiguracionDB and the server reached
 * through ConfiguracionREST. Device registration sends a new token to the server and, once
 * actualizacionTokenPolizas also succeeds, replaces the stored device record. The
 * terms-and-conditions calls read that stored device and phone back to build their requests. The
 * validation methods only read local data and turn failures into ServiceException, while most
 * network methods swallow errors and report only through their return value.
 */
using DormeVel.DB;
using DormeVel.Exceptions;
using DormeVel.Modelo.Configuracion;
using DormeVel.Rest;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Configuracion;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DormeVel.Servicios.Configuracion
{
	/// <summary>
	/// Clase que almacena la configuración general de la aplicación
	/// </summary>
	public class AplicacionConf : IAplicacionConf
	{
		/// <summary>
		/// Created per instance from the path given to the constructor; every method here reads or
		/// writes through it.
		/// </summary>
		private ConfiguracionDB configuracion{ get; }

		public AplicacionConf (string path)
		{
			configuracion = new ConfiguracionDB (path);
		}

		/// <summary>
		/// Metodo para Registrar el Dispositivo.
		/// </summary>
		/// <param name="dispositivo">Detalles del dispositivo</param>
		public async Task registroDispositivo(Dispositivo dispositivo)
		{
			// Any failure, from the database or the network, is swallowed, so callers cannot tell
			// whether registration took effect.
			try 
			{		
				
				DB.Entities.RegistroDispositivo rd = configuracion.obtenerDispositivo ();
				// The server is contacted only when no device is stored yet or the stored token
				// differs from the new one; an unchanged token leaves everything as is.
				if (rd == null || rd.Token.Equals (dispositivo.Token) == false) 
				{
					ConfiguracionREST configuracionRest = new ConfiguracionREST ();
					RegistroDispositivoRestRequest req = new RegistroDispositivoRestRequest ();
					req.token = dispositivo.Token;
					req.uuid = dispositivo.Uuid;
					req.tipoDispositivo = dispositivo.Tipo;
					RegistroDispositivoRestResponse response = await configuracionRest.registroDispositivo (req);
					// Codes "1" and "2" both count as accepted; any other code leaves the stored
					// device untouched.
					if (response.codigo.Equals ("1") || response.codigo.Equals ("2")) 
					{
						if (await actualizacionTokenPolizas (dispositivo.Token,dispositivo.Uuid) == true) 
						{
							DB.Entities.RegistroDispositivo d = new DB.Entities.RegistroDispositivo (dispositivo.Uuid, dispositivo.Token, 1);
							// Delete then add keeps a single device record, and it happens only
							// after the polizas carry the new token, so a failed token update
							// leaves the old record and the next call tries again.
							configuracion.eliminar_dispositivo ();
							configuracion.agregar_dispositivo (d);
						}
					} 
				}
			}
			catch(Exception e)
			{
                //Do nothing
			}
		}

		/// <summary>
		///  Validacion de que existan polizas registradas en local
		/// </summary>
		public bool validaPoliza ()
		{
			bool isvalid = true;
			try 
			{
				var polizas = configuracion.obtener_polizas ();				
				// A null or an empty result both mean no poliza is stored, giving false; a
				// database failure becomes ServiceException instead.
				if (polizas == null || polizas.Count() == 0) 
				{
					isvalid = false;
				}              
			}
			catch(Exception e)
			{
				throw new ServiceException (ResX.RecursosApp.ErrorValidarPoliza);               
			}
			return isvalid;
		}

		/// <summary>
		/// Valida si exite un número de telefono almacenado local
		/// </summary>
		public bool validaTelefono ()
		{
			bool isvalid = true;
			try 
			{
				var telefono = configuracion.obtenerTelefono ();
				if (telefono == null) 
				{
					isvalid = false;
				}
			}
			catch(Exception e)
			{
				throw new ServiceException (ResX.RecursosApp.ErrorValidarTelefono);               
			}
			return isvalid;
		}

		/// <summary>
		/// Valida si un número de telefono esta confirmado
		/// </summary>
		public bool confirmacionTelefono ()
		{
			bool isvalid = true;
			try 
			{
				var telefono = configuracion.obtenerTelefono ();
				// A stored phone whose Confirmado is 0 counts as unconfirmed, the same as having
				// no phone at all.
				if (telefono == null || telefono.Confirmado == 0) 
				{
					isvalid = false;
				}
			}
			catch(Exception e)
			{
				throw new ServiceException (ResX.RecursosApp.ErrorValidarConfirmacionTelefono);               
			}
			return isvalid;
		}

		/// <summary>
		/// Metodo para actualizar el token en las polizas.
		/// </summary>
		/// <param name="token">Token</param>
		/// <param name="uid">Uuid</param>
		public async Task<bool> actualizacionTokenPolizas(string token,string uid)
		{
			bool isSuccess = false;
			try
			{
				ActualizacionTokenPolizasRestRequest request = new ActualizacionTokenPolizasRestRequest();
				request.uuid = uid;
				request.token = token;
				ConfiguracionREST configuracionRest = new ConfiguracionREST();
				ActualizacionTokenPolizasRestResponse response = await configuracionRest.actualizarTokenPolizas(request);        
				// Only code "1" yields true; other codes and every caught exception leave false,
				// which registroDispositivo uses to decide whether to save the device.
				if (response.codigo == "1")
				{
					isSuccess = true;
				}
			}
			catch (ServiceException ex)
			{				
			}
			catch (DatabaseException e)
			{				
			}
			catch (Exception ex)
			{				
			}
			return isSuccess;
		}
	
		/// <summary>
		/// Metodo para verificar la version actual de la aplicación
		/// </summary>
		/// <param name="dispVersion">Version del dispositivo</param>
		/// <param name="tipoDispositivo">Tipo de dispositivo</param>
		public async Task<VerificacionVersion> verificacionVersion(int dispVersion,TipoDispositivoEnum tipoDispositivo)
		{
			VerificacionVersion verificacionVersion = null;
			// Any exception, from the request or from reading the reply, yields null, the same
			// result as having no newer version.
			try
			{
				ConfiguracionREST configuracionRest = new ConfiguracionREST ();
				VerificacionVersionRestResponse response = await configuracionRest.verificarVersion (tipoDispositivo);
				// Returns null unless the server answers "1" and offers a newer version: server
				// version 12 against dispVersion 10 is returned, while 10 against 10 gives null.
				if (response.codigo == "1") 
				{
                    verificacionVersion = response.respuesta;
					if (verificacionVersion.version > dispVersion) 
					{
						string bandActualizar = verificacionVersion.actualizar;
						// An empty or missing server message is filled from resources: actualizar
						// equal to "true" picks the forced-update text, any other value the
						// optional one.
						if (verificacionVersion.mensaje == null || verificacionVersion.mensaje.Equals (""))
						{
							if (bandActualizar.Equals ("true")) {
								verificacionVersion.mensaje = ResX.RecursosApp.VerificacionVersionMjeForzoso;
							} 
							else 
							{
								verificacionVersion.mensaje = ResX.RecursosApp.VerificacionVersionMjeNoForzoso;
							}
						}                   
					} 
					else
					{
						verificacionVersion = null;
					}
				}
			}
			catch(ServiceException e)
			{
			}
			catch (Exception e)
			{
			}
			return verificacionVersion;
		}

		/// <summary>
		/// Verifica si los términos y condiciones han sido aceptados
		/// </summary>
		public async Task<bool> obtenerAceptacionTerminosCondiciones()
		{
			DB.Entities.RegistroDispositivo rd = configuracion.obtenerDispositivo ();
			DB.Entities.Telefono telefono = configuracion.obtenerTelefono ();
			// Without both a stored device and a stored phone no request is sent and the terms
			// count as accepted (true); errors from the request propagate to the caller.
			if (rd != null && telefono != null)
			{
				TerminosCondicionesRequest termCond = new TerminosCondicionesRequest ();
				termCond.token = rd.Uuid;
				// A stored id of 0 is sent as "IOS" and any other id as "ANDROID"; the token field
				// carries the stored Uuid.
				termCond.dispositivo = rd.id == 0 ? "IOS" : "ANDROID";
				termCond.telefono = telefono.NoTelefono;
				ConfiguracionREST configuracionRest = new ConfiguracionREST ();
				TerminosCondicionesResponse response = await configuracionRest.obtenerAceptacionTerminosCondiciones (termCond);
				return response.respuesta;
			}
			return true;
		}
		/// <summary>
		/// Errors from the request reach the caller through the returned task.
		/// </summary>
		public async Task insertarAceptacionTerminosCondiciones()
		{
			DB.Entities.RegistroDispositivo rd = configuracion.obtenerDispositivo ();
			DB.Entities.Telefono telefono = configuracion.obtenerTelefono ();
			// Does nothing when the device or the phone is missing, matching the check in
			// obtenerAceptacionTerminosCondiciones.
			if (rd != null && telefono != null)
			{
				TerminosCondicionesRequest termCond = new TerminosCondicionesRequest ();
				termCond.token = rd.Uuid;
				termCond.dispositivo = rd.id == 0 ? "IOS" : "ANDROID";
				termCond.telefono = telefono.NoTelefono;
				ConfiguracionREST configuracionRest = new ConfiguracionREST ();
				await configuracionRest.insertarAceptacionTerminosCondiciones (termCond);
			}
		}
	}
}
