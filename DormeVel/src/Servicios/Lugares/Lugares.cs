/*
 * Looks up nearby places of a given kind through LugaresREST, where TipoLugar wraps the type
 * string sent in the request. Code "1" yields the list, while "0" or "2" raise ServiceException
 * with the server message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DormeVel.Rest;
using DormeVel.Rest.Modelo.Lugares;
using DormeVel.Exceptions;

namespace DormeVel.Servicios.Lugares
{
	public class TipoLugar
	{
		public TipoLugar (string value){ Value = value; }
		public string Value	{ get; set; }

		/// <summary>
		/// Each static property builds a new TipoLugar on every access, and its Value is sent to
		/// the server as given.
		/// </summary>
		public static TipoLugar GASOLINERAS{ get { return new TipoLugar ("gas_station"); } } 
		public static TipoLugar TAXIS{ get { return new TipoLugar ("taxi_stand"); } } 
		public static TipoLugar ESCUELAS{ get { return new TipoLugar ("hospital"); } } 
		public static TipoLugar TALLERES{ get { return new TipoLugar (""); } } 
		public static TipoLugar RESTAURANTES{ get { return new TipoLugar ("restaurant"); } } 
		public static TipoLugar BANCOS{ get { return new TipoLugar ("bank"); } } 
		public static TipoLugar CAJEROS{ get { return new TipoLugar ("atm"); } } 
	}

	public class Lugares : ILugares
	{
		public Lugares ()
		{
		}

		public async Task<List<Rest.Modelo.Lugares.Lugar>> obtenerLugares (string posicion, TipoLugar tipoLugar)
		{
			List<Lugar> lugares = null;
			try 
			{
				LugaresREST lugaresREST = new LugaresREST ();
				ConsultaLugaresRestResponse response = await lugaresREST.consultaLugares (posicion, tipoLugar.Value);
				if (response.codigo.Equals ("1")) 
				{
					lugares = response.respuesta;
				} else if (response.codigo.Equals ("0") || response.codigo.Equals ("2")) {
					throw new ServiceException (response.mensaje);
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			return lugares;
		}
	}
}
