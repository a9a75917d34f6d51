/*
 * Queries notices and branches from the server through InformacionREST and maps reply codes to
 * results or ServiceException. The three branch queries differ only in the branch type and the
 * resource message they pass to consultaSucursal. Each public method rewraps a RestException as
 * ServiceException with the same message.
 */
using DormeVel.Rest;
using DormeVel.Rest.Modelo.Informacion;
using DormeVel.Exceptions;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using DormeVel.ResX;

namespace DormeVel.Servicios.Informacion
{
	public class InformacionQ : IInformacionQ
	{
		public InformacionQ()
		{
		}

		public async Task<List<AvisoDetalles>> consultaAvisos()
		{
			List<AvisoDetalles> avisos = null;
			try
			{
				InformacionREST informacionRest = new InformacionREST ();
				ConsultaAvisosRestResponse response = await informacionRest.consultaAvisos();
				// Code "0" carries the server message and "2" means there are no notices; any
				// other code returns respuesta as is.
				if (response.codigo.Equals ("0")) {
					throw new ServiceException (response.mensaje);
				} else if (response.codigo.Equals ("2")) {
					throw new ServiceException(RecursosApp.ErrorNoAviso);
				} else {
					avisos = response.respuesta;
				}
			}
			catch (ServiceException e) 
			{
				throw e;
			}
			catch (RestException e) 
			{
				// A RestException is rewrapped as ServiceException keeping its message; other
				// exceptions pass through unchanged.
				throw new ServiceException (e.Message);
			} 
			catch (Exception e) 
			{
				throw e;
			}
			return avisos;
		}

		public async Task<List<SucursalDetalles>> consultaCristalera(string idEstado, string idMunicipio) 
		{
			List<SucursalDetalles> cristalerasList = null;
			try 
			{
				cristalerasList = await consultaSucursal(idEstado, idMunicipio, Rest.Modelo.Informacion.TipoSucursalEnum.CRISTALERA, RecursosApp.MensajeSucursal2);
			}
			catch (ServiceException e) 
			{
				throw e;
			}
			catch (RestException e) 
			{
				throw new ServiceException (e.Message);
			} 
			catch (Exception e) 
			{
				throw e;
			}
			return cristalerasList;
		}

		public async Task<List<SucursalDetalles>> consultaOficinaQ(string idEstado, string idMunicipio) 
		{
			List<SucursalDetalles> oficinasList = null;
			try 
			{
				oficinasList = await consultaSucursal(idEstado, idMunicipio, Rest.Modelo.Informacion.TipoSucursalEnum.OFICINA, RecursosApp.MensajeSucursal1);
			}
			catch (ServiceException e) 
			{
				throw e;
			}
			catch (RestException e) 
			{
				throw new ServiceException (e.Message);
			} 
			catch (Exception e) 
			{
				throw e;
			}
			return oficinasList;
		}

		public async Task<List<SucursalDetalles>> consultaTallerAgencia(string idEstado, string idMunicipio) 
		{
			List<SucursalDetalles> talerAgenciasList = null;
			try 
			{
				talerAgenciasList = await consultaSucursal(idEstado, idMunicipio, Rest.Modelo.Informacion.TipoSucursalEnum.TALLER_AGENCIA, RecursosApp.MensajeSucursal3);
			}
			catch (ServiceException e) 
			{
				throw e;
			}
			catch (RestException e) 
			{
				throw new ServiceException (e.Message);
			} 
			catch (Exception e) 
			{
				throw e;
			}
			return talerAgenciasList;
		}

		/// <summary>
		/// Shared by the three branch queries; it catches nothing, so its exceptions reach the
		/// caller's handlers.
		/// </summary>
		private async Task<List<SucursalDetalles>> consultaSucursal(string idEstado, string idMunicipio, TipoSucursalEnum tipo, string msg ){
			InformacionREST informacionRest = new  InformacionREST ();
			ConsultaSucursalesRestResponse response = await informacionRest.consultaSucursales(tipo, idEstado, idMunicipio); 
			// Error general
			if (response.codigo.Equals("0")) 
			{
				throw new ServiceException (response.mensaje);
			}
			// No hay sucursales
			else if (response.codigo.Equals ("2") || (response.codigo.Equals("1") && response.respuesta.Count == 0)) 
			{
				throw new ServiceException (msg + ", "+ RecursosApp.ErrorSucursal2);
			} 
			else 
			{
				// Any other code returns respuesta unchanged.
				return response.respuesta;
			}
		}
	}
}
