/*
 * Registers, edits, removes and renews polizas, keeping the local ConfiguracionDB and PolizaDB
 * copies in step with the server. Registration and removal call ConfiguracionREST first and only
 * touch local storage when the server returns code "1", while code "0" turns the server message
 * into ServiceException. Renewal collects polizas with inciso "0001" that are not yet renewed and
 * expire within ten days, and sends them through PolizaREST. decodeListPolizasRenovadas then
 * stores each renewed poliza with its detail and marks the old one with the new number. Helper
 * objects are created per call on the stored path.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DormeVel.Modelo.Configuracion;
using DormeVel.DB;
using DormeVel.Modelo.Informacion;
using DormeVel.Rest;
using DormeVel.Rest.Modelo;
using DormeVel.Rest.Modelo.Configuracion;
using DormeVel.Rest.Modelo.Poliza;
using DormeVel.Modelo;
using DormeVel.Exceptions;
using DormeVel.Util;
using DormeVel.ResX;
using DormeVel.Servicios.Informacion;
using DormeVel.DB.Entities;
using Plugin.Connectivity;
using PolizaDetalle = DormeVel.Servicios.Informacion.PolizaDetalle;

namespace DormeVel.Servicios.Configuracion
{
	/// <summary>
	/// Clase servicio para establecer polizas
	/// </summary>
	public class PolizaConf: IPolizaConf
	{
		private ConfiguracionDB configuracion{ get; }
		/// <summary>
		/// Kept so that PolizaDB, PolizaDetalle and nested PolizaConf instances can be created on
		/// the same storage as configuracion.
		/// </summary>
		private string path { get; }

		public PolizaConf(string path)
		{
			this.path = path;
			configuracion = new ConfiguracionDB (path);
		}

		public async Task agregarPoliza(Poliza poliza)
		{
			try 
			{
				// Number and inciso go through AppUtil.completaCeros with 10 and 4 before the
				// request is built, and the caller's Poliza object is changed in place, so the
				// caller sees the normalized values afterwards.
				poliza.Numero = AppUtil.completaCeros (poliza.Numero, 10);
				poliza.Inciso = AppUtil.completaCeros (poliza.Inciso, 4);
				ConfiguracionREST configuracionRest = new ConfiguracionREST ();
				RegistroPolizaRestRequest registro = new RegistroPolizaRestRequest ();
				registro.alias = poliza.Alias;
				registro.inciso = poliza.Inciso;
				registro.noSerie = poliza.NoSerie;
				registro.poliza = poliza.Numero;
				registro.tipoDispositivo = poliza.TipoDispositivo;
				registro.token = poliza.Token;
				registro.uuid = poliza.Uuid;
				RegistroPolizaRestResponse response = await configuracionRest.registroPoliza (registro);			
				// Code "0" surfaces the server message as ServiceException; codes other than "0"
				// and "1" save nothing and raise no error.
				if (response.codigo.Equals ("0")) 
				{
					throw new ServiceException(response.mensaje);
				} 
				if (response.codigo.Equals ("1")) 
				{
                    // New polizas are stored as not renewed, with renovada 0 and an empty
                    // renewed-by value.
                    configuracion.agregar_poliza(poliza.Numero, poliza.Inciso, poliza.Alias, poliza.NoSerie, poliza.Nombre, poliza.APaterno, poliza.AMaterno, 0, "");
                    // Fetching and saving the detail is best effort: a failure there is swallowed,
                    // so the poliza stays registered without a stored detail and obtenerPolizas
                    // then reports an empty FechaVencimiento for it.
                    try
                    {
                        IPolizaDetalle polizaDetalleService = new PolizaDetalle(path);
                        await polizaDetalleService.guardarPolizaDetalle(registro.poliza, registro.inciso);
                    }
                    catch(System.Exception e)
                    {
                        
                    }
				}
			}
			catch(ServiceException e)
			{
				throw e;
			}
			catch(DatabaseException e)
			{
				throw e;
			}
			catch(RestException e)
			{
				throw e;
			}
			catch(System.Exception e)
			{
				throw e;
			}
		}

		public void editarPoliza(string poliza, string inciso, string alias, string nombre, string aPaterno, string aMaterno)
		{
			try 
			{
				// Changes only the local record; nothing is sent to the server.
				configuracion.editar_poliza (poliza, inciso, alias, nombre, aPaterno, aMaterno);
			}
			catch(System.Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Errors from the request, such as a code "0" reply, reach the caller through the returned
		/// task.
		/// </summary>
		public async Task eliminarPoliza(string poliza, string inciso, string uuid)
		{
			try 
			{
				// The number of locally stored polizas, taken before this one is deleted, is sent
				// to the server as numPoliza.
				int count = new PolizaConf (path).obtenerPolizas ().Count;
				ConfiguracionREST configuracionRest = new ConfiguracionREST ();
				EliminarPolizaRestRequest eliminarPolizaRequest = new EliminarPolizaRestRequest ();
				eliminarPolizaRequest.poliza = poliza;
				eliminarPolizaRequest.inciso = inciso;
				eliminarPolizaRequest.uuid = uuid;
				eliminarPolizaRequest.numPoliza = count.ToString();

				RegistroPolizaRestResponse response = await configuracionRest.eliminarPoliza (eliminarPolizaRequest);
				if (response.codigo.Equals ("0")) 
				{
					throw new ServiceException(response.mensaje);
				} 
				else if (response.codigo.Equals ("1")) 
				{
					PolizaDB polizaDb = new PolizaDB (path);
					// If this poliza was the renewal of an older one, the older record gets
					// renovada reset to 0 with an empty renewed-by value, so it appears unrenewed
					// again before this one is deleted.
					DormeVel.DB.Entities.PolizaConf polizaRenovada =  polizaDb.obtenerPolizaAnteriorRenovada(poliza);
					if (polizaRenovada != null) {
						polizaDb.editar_renovada (polizaRenovada.Poliza, polizaRenovada.Inciso, 0, "");
						configuracion.eliminar_poliza (poliza, inciso);
					} else {
						configuracion.eliminar_poliza (poliza, inciso);
					}									
				}				
			} 
			catch (ServiceException e) 
			 {
				throw e;			
			}
			catch(DatabaseException e)
			{
				throw e;
			}
			catch(RestException e)
			{
				throw e;
			}
			catch(System.Exception e)
			{
				throw e;
			}
		}

		public List<Poliza> obtenerPolizas()
		{
            List<Poliza> polizas = new List<Poliza> ();
            Poliza pol=null;
			// Each stored entity is copied into the model together with its renewal flags; a
			// PolizaDB is created per entry to read the detail, whose FechaExpiracion becomes
			// FechaVencimiento, or an empty string when no detail is stored.
			foreach (DormeVel.DB.Entities.PolizaConf p in configuracion.obtener_polizas()) 
			{
				pol = new Poliza ();
				pol.Alias = p.Alias;
				pol.Inciso = p.Inciso;
				pol.NoSerie = p.Serie;
				pol.Numero = p.Poliza;
				pol.Nombre = p.Nombre;
				pol.APaterno = p.ApellidoPaterno;
				pol.AMaterno = p.ApellidoMaterno;
                pol.isRenovada = p.Renovada;
                pol.Renovadapor = p.RenovadaPor;
                PolizaDB polizaDB = new PolizaDB(path);
                DormeVel.DB.Entities.DetallePoliza polizaDetalle = polizaDB.obtener_detalle_poliza(p.Poliza,p.Inciso);                                
                if (polizaDetalle != null)
                {
                    pol.FechaVencimiento = polizaDetalle.FechaExpiracion;
                }
                else
                {
                    pol.FechaVencimiento = "";
                }
                polizas.Add (pol);
			}
			return polizas;
		}

		/// <summary>
		/// Saves a poliza locally without calling the server, keeping its isRenovada and
		/// Renovadapor values, after the same completaCeros normalization as agregarPoliza.
		/// </summary>
		public void respladarPoliza(Poliza poliza)
		{
			try 
			{
				poliza.Numero = AppUtil.completaCeros(poliza.Numero, 10);
                poliza.Inciso = AppUtil.completaCeros(poliza.Inciso, 4);
				configuracion.agregar_poliza (poliza.Numero, poliza.Inciso, poliza.Alias, poliza.NoSerie, poliza.Nombre, poliza.APaterno, poliza.AMaterno,poliza.isRenovada,poliza.Renovadapor);
			}
			catch(DatabaseException e)
			{
				throw e;
			}
			catch(System.Exception e)
			{
				throw e;
			}
		}

		public async Task<String> renovarPolizas(TipoDispositivoEnum tipoDispositivo, string Uuid, string token)
		{
            string mensaje="";            
            try
            {
                List<Poliza> polizas = obtenerPolizas();
                List<PolizaRenovar> plzToRenovarlist = new List<PolizaRenovar>();
                // Every locally stored poliza is a candidate; buildListaPolizasRenovar keeps only
                // those due for renewal.
                plzToRenovarlist = await buildListaPolizasRenovar(plzToRenovarlist, polizas, tipoDispositivo,Uuid,token );
                RenovacionPolizaRestRequest renovacion = new RenovacionPolizaRestRequest();
                renovacion.polizas = plzToRenovarlist;
                PolizaREST polizaRest = new PolizaREST();
                RenovacionPolizaRestResponse response = await polizaRest.renovacionPoliza(renovacion);

                // The message is built only for code "1" with a non-null list:
                // RenovacionPolizasMje1, then the renewed numbers each followed by ", ", then
                // RenovacionPolizasMje2. Any other outcome, including any exception, returns an
                // empty message.
                if (response.codigo.Equals("1"))
                {
                    List<PolizaRenovada> list = response.respuesta;                    
                    string msg1 = RecursosApp.RenovacionPolizasMje1;
                    string msg3 = RecursosApp.RenovacionPolizasMje2;
                    if (list != null)
                    {                      
                        string polizasRenovadas = decodeListPolizasRenovadas(list);
                        mensaje = msg1 + polizasRenovadas + msg3;
                    }
                }
            }
            catch (Exception e)
            {
                
            }
            return mensaje;
		}

     

        public async Task<DormeVel.Modelo.Informacion.PolizaConDetalle> renovarPoliza(DormeVel.Modelo.Configuracion.Poliza plz, TipoDispositivoEnum tipoDispositivo, string Uuid, string token)
        {
            // The same IPolizaDetalle service supplies both the stored detail when offline and the
            // refreshed detail after a renewal attempt.
            IPolizaDetalle ipolizaDetalle = new PolizaDetalle(path);
            PolizaConDetalle polizaDetalle = new PolizaConDetalle();            
            polizaDetalle.Poliza = plz;
            try
            {
                // Without a connection the stored detail is returned and the server is not
                // contacted.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    DetallePoliza detalle = await ipolizaDetalle.obtenerPolizaDetalle(plz.Numero, plz.Inciso);
                    polizaDetalle.PolizaDetalle = detalle;
                    return polizaDetalle;
                }
                List<PolizaRenovar> plzRenovarlist = new List<PolizaRenovar>();
                List<Poliza> polizas = new List<Poliza>();
                polizas.Add(plz);
                // buildListaPolizasRenovar either adds this one poliza to the list or leaves the
                // list empty, depending on its inciso, renewal flag and expiration.
                plzRenovarlist = await buildListaPolizasRenovar(plzRenovarlist, polizas, tipoDispositivo, Uuid, token);
                if (plzRenovarlist != null)
                {
                    List<PolizaRenovada> polizaRenovadaList = null;
                    RenovacionPolizaRestRequest renovacion = new RenovacionPolizaRestRequest();
                    renovacion.polizas = plzRenovarlist;
                    PolizaREST polizaRest = new PolizaREST();
                    RenovacionPolizaRestResponse response = await polizaRest.renovacionPoliza(renovacion);
                    // For a code other than "1" no detail is assigned and only the Poliza is
                    // returned.
                    if (response.codigo.Equals("1"))
                    {
                        polizaRenovadaList = response.respuesta;
                        // decodeListPolizasRenovadas writes the renewed poliza and marks this one
                        // as renewed; the poliza is then reloaded from PolizaDB so isRenovada and
                        // Renovadapor reflect that change.
                        if (polizaRenovadaList != null)
                        {
                            string polizasrenovadas = decodeListPolizasRenovadas(polizaRenovadaList);
                            DetallePoliza nuevaPlzDetalle = await ipolizaDetalle.refreshPolizaDetalle(plz.Numero, plz.Inciso);
                            polizaDetalle.PolizaDetalle = nuevaPlzDetalle;
                            PolizaDB polizaDb = new PolizaDB(path);
                            DormeVel.DB.Entities.PolizaConf polizaUpdated = polizaDb.obtenerPoliza(plz.Numero, plz.Inciso);
                            plz.isRenovada = polizaUpdated.Renovada;
                            plz.Renovadapor = polizaUpdated.RenovadaPor;
                            polizaDetalle.Poliza = plz;
                        }
                        else
                        {
                            DetallePoliza nuevaPlzDetalle = await ipolizaDetalle.refreshPolizaDetalle(plz.Numero, plz.Inciso);
                            polizaDetalle.PolizaDetalle = nuevaPlzDetalle;
                        }
                    }
                }
                else
                {
                    DetallePoliza nuevaPlzDetalle = await ipolizaDetalle.refreshPolizaDetalle(plz.Numero, plz.Inciso);
                    polizaDetalle.PolizaDetalle = nuevaPlzDetalle;
                }             
            }
            catch (RestException restEx)
            {
                throw restEx;
            }
            catch (DatabaseException databseEx)
            {
                throw databseEx;
            }
            catch (Exception ex)
            {
                throw ex;
            }        
            return polizaDetalle;
        }

        /// <summary>
        /// Appends qualifying polizas to the list it receives and returns that same list.
        /// </summary>
        private async Task<List<PolizaRenovar>> buildListaPolizasRenovar(List<PolizaRenovar> plzToRenovarlist, List<Poliza> polizas,TipoDispositivoEnum tipoDispositivo,string Uuid,string token)
        {
            IPolizaDetalle polizaDetalleService = new PolizaDetalle(path);
            foreach (Poliza pol in polizas)			
			{
                // Only polizas not yet renewed and with inciso "0001" are checked; any other
                // poliza is never sent for renewal.
                if (pol.isRenovada == 0 && pol.Inciso.Equals("0001"))
                {
                    PolizaDB db = new PolizaDB(path);                    
                    DormeVel.DB.Entities.DetallePoliza polizaDetalle = db.obtener_detalle_poliza(pol.Numero, pol.Inciso);
                    if (polizaDetalle != null)
                    {
                        DateTime today = DateTime.Now;
                        //Get the expiration date
                        string[] expDate = polizaDetalle.FechaExpiracion.Split('/');
                        int day = int.Parse(expDate[0]);
                        int month = int.Parse(expDate[1]);
                        int year = int.Parse(expDate[2]);
                        string strMonth = "";
                        string strDay = "";
                        // A single-digit month or day gets a leading zero so the text fits the
                        // dd/MM pattern below, e.g. day 5 and month 3 become "05" and "03".
                        if (month.ToString().Length == 1)
                        {
                            strMonth = "0" + month.ToString();
                        }
                        else
                        {
                            strMonth = month.ToString();
                        }
                        if (day.ToString().Length == 1)
                        {
                            strDay = "0" + day.ToString();
                        }
                        else
                        {
                            if (strDay.ToString().Equals("31"))
                            {
                                strDay = "30";
                            }
                            else
                            {
                                strDay = day.ToString();
                            }                            
                        }                        
                        // Parsed with the invariant culture and midnight as the time of day.
                        DateTime expirationDate = DateTime.ParseExact(strDay + "/" + strMonth + "/" + year.ToString() + " 0:00:00 AM", "dd/MM/yyyy h:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);
                        TimeSpan ts = expirationDate.Subtract(today);
                        // Anything under ten days qualifies, including polizas already past
                        // expiration with a negative span: an expiration 7 days ahead is sent, one
                        // 12 days ahead is not.
                        if (ts.TotalDays < 10) 
                        {
                            PolizaRenovar poliza = new PolizaRenovar();
                            poliza.alias = pol.Alias;
                            poliza.inciso = pol.Inciso;
                            poliza.noSerie = pol.NoSerie;
                            poliza.poliza = pol.Numero;
                            // Apart from the poliza identity, the request carries fixed values for
                            // validar and vigencia plus the caller's device data.
                            poliza.validar = 0;
                            poliza.vigencia = "";
                            poliza.tipoDispositivo = tipoDispositivo;
                            poliza.token = token;
                            poliza.uuid = Uuid;                            
                            plzToRenovarlist.Add(poliza);
                        }                        
                    }   
                }
            }
            return plzToRenovarlist;
        }

        private string decodeListPolizasRenovadas(List<PolizaRenovada> plzRenovadaList)
        {
            PolizaDB polizaDb = new PolizaDB(path);
            string polizasRenovadas = "";
            foreach (PolizaRenovada plzRenovada in plzRenovadaList)
            {
                // A failure on one entry is swallowed and that entry's number is left out of the
                // result while the other entries still proceed; steps already written for the
                // failing entry stay written.
                try
                {
                    // The old poliza, found through polizaRenovar, supplies the alias and holder
                    // names for the new record, which is stored as not renewed.
                    DormeVel.DB.Entities.PolizaConf plzRenovar = polizaDb.obtenerPoliza(plzRenovada.polizaRenovar.poliza, plzRenovada.polizaRenovar.inciso);
                    configuracion.agregar_poliza(plzRenovada.poliza, plzRenovada.inciso, plzRenovar.Alias, plzRenovada.polizaRenovar.noSerie, plzRenovar.Nombre, plzRenovar.ApellidoPaterno, plzRenovar.ApellidoMaterno, 0, "");
                    DateTime today = DateTime.Now;
                    // The contrato value is built from the current time without zero padding, e.g.
                    // day 5, month 3, hour 9, minute 7 and second 4 give "5/3/<year> 9:7:4".
                    string contrato = today.Day.ToString() + "/" + today.Month.ToString() + "/" + today.Year.ToString() + " " + today.Hour.ToString() + ":" + today.Minute.ToString() + ":" + today.Second.ToString();
                    polizaDb.guardar_detalle_poliza(plzRenovada.poliza, plzRenovada.inciso, plzRenovada.contratacion, plzRenovada.vencimiento, plzRenovada.modelo,
                        plzRenovada.anio, plzRenovada.marca, plzRenovada.placas, plzRenovada.vin, plzRenovada.nombreAsegurado,
                        contrato, plzRenovada.conTelvanex, plzRenovada.descripcionAuto, plzRenovada.coberturas, plzRenovada.recibos);
                    // The old record is marked renewed (1) with the new poliza number as
                    // renewed-by, and its number is appended to the result followed by ", ".
                    polizaDb.editar_renovada(plzRenovar.Poliza, plzRenovar.Inciso, 1, plzRenovada.poliza);
                    polizasRenovadas = polizasRenovadas + plzRenovar.Poliza + ", ";
                }
                catch (DatabaseException e)
                {
                    //Do nothing
                }
                catch (Exception e)
                {
                    //Do nothing
                }                
            }
            return polizasRenovadas;
        }
	}
}
