/*
 * Wraps a CatalogoDB for reads and a BDUtil for seeding, both opened on the path given to the
 * constructor. The seeding methods run BDUtil work on the thread pool and hand back the Task. The
 * list readers call CatalogoDB and turn a DatabaseException into a ServiceException that carries
 * only its message, while other exceptions propagate. obtenerDBVersion turns any failure into 0.
 * guardarDBVersion writes through a separate CatalogoDB opened on a path the caller supplies.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DormeVel.DB;
using DormeVel.DB.Entities;
using DormeVel.Exceptions;
using DormeVel.Rest.Modelo.Informacion;
using DormeVel.Servicios;
using DormeVel.Util;

namespace DormeVel
{
    /// <summary>
    /// Read access to the local catalogue database; seeding is delegated to BDUtil.
    /// </summary>
    public class Catalogos : DormeVel.Servicios.ICatalogos
    {
        /// <summary>
        /// Used by every read method, including obtenerDBVersion. It is get-only, so it is assigned
        /// once in the constructor and never replaced.
        /// </summary>
        private DormeVel.DB.CatalogoDB catalogoDB { get; }
        private BDUtil bdUtil;

        /// <summary>
        /// Both helpers receive the same path, so seeding and reads work against the same database
        /// location.
        /// </summary>
        public Catalogos(string path)
        {
            catalogoDB = new DormeVel.DB.CatalogoDB(path);
            this.bdUtil = new BDUtil(path);
        }

        /// <summary>
        /// Runs the seeding on a thread-pool thread; any exceptions surface through the returned
        /// Task.
        /// </summary>
        public Task llenarBaseDatos()
        {
            return Task.Run(() =>
            {
                this.bdUtil.catalogos();
            });
        }

        /// <summary>
        /// Follows the same pattern as llenarBaseDatos but only refills the questions catalogue;
        /// any exception is observed only when the returned Task is awaited.
        /// </summary>
        public Task llenarCatalogoPreguntas()
        {
            return Task.Run(() =>
            {
                this.bdUtil.llenar_cat_preguntas_again();
            });
        }

        /// <summary>
        /// Returns whatever CatalogoDB returns, which could be null. A DatabaseException is
        /// rethrown as a ServiceException with the same message and no inner exception.
        /// </summary>
        public List<Estados> obtenerEstados()
        {
            List<Estados> estados = null;
            try
            {
                estados = this.catalogoDB.obtener_lista_estados();
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return estados;
        }

        /// <summary>
        /// idEstado is passed through unchanged, so a null or unknown id gets whatever result
        /// CatalogoDB gives.
        /// </summary>
        public List<Municipios> obtenerMunicipios(string idEstado)
        {
            List<Municipios> municipios = null;
            try
            {
                municipios = this.catalogoDB.obtener_lista_municipios(idEstado);
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return municipios;
        }

        /// <summary>
        /// Any failure yields 0.0, which is lower than every real version, so it causes a rebuild.
        /// </summary>
        public double obtenerDBVersion()
        {
            // Starts at 0 so that every failure path below returns the same value the summary
            // relies on.
            double val = 0;
            try
            {
                val = this.catalogoDB.obtenerDBVersion();
            }
            catch (DatabaseException)
            {
                val = 0.0;
            }
            catch (System.Exception)
            {
                val = 0.0;
            }

            return val;
        }

        /// <summary>
        /// Opens its own CatalogoDB on the given path instead of using the instance's one.
        /// </summary>
        public void guardarDBVersion(string path)
        {
            try
            {
                CatalogoDB db = new CatalogoDB(path);
                db.guardarVersionDB();
            }
            catch (DatabaseException d)
            {
                // Unlike the read methods, a DatabaseException here becomes a plain
                // System.Exception that keeps its message. Any other failure is replaced by a
                // fixed retry-later message, which drops the original error.
                throw new System.Exception(d.Message);
            }
            catch (System.Exception)
            {
                throw new System.Exception("Por favor intente mas tarde");
            }
        }

        /// <summary>
        /// Uses the same exception translation as obtenerEstados; a null result from CatalogoDB is
        /// returned as is.
        /// </summary>
        public List<Marca> obtenerMarcas()
        {
            List<Marca> marcas = null;
            try
            {
                marcas = this.catalogoDB.obtener_lista_marcas();
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return marcas;
        }

        /// <summary>
        /// Uses the same exception translation as obtenerMarcas.
        /// </summary>
        public List<TColor> obtenerColores()
        {
            List<TColor> colores = null;
            try
            {
                colores = this.catalogoDB.obtener_lista_colores();
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return colores;
        }

        /// <summary>
        /// Copies each office into a SucursalDetalles object, so callers do not depend on the
        /// database entity.
        /// </summary>
        public List<SucursalDetalles> obtenerOficinas()
        {
            // Because the list starts empty and the loop falls back to an empty list, a null from
            // obtener_oficinas yields an empty result instead of null, unlike the other readers.
            List<SucursalDetalles> listaOficinas = new List<SucursalDetalles>();
            try
            {
                List<Oficinas> oficinas = this.catalogoDB.obtener_oficinas();
                SucursalDetalles sucursal = null;
                foreach (Oficinas oficina in oficinas ?? new List<Oficinas>())
                {
                    // A new object is created on each pass, so each list entry is distinct even
                    // though the variable is declared outside the loop.
                    sucursal = new SucursalDetalles();
                    sucursal.direccion = oficina.direccion;
                    sucursal.estado = oficina.estado;
                    sucursal.horario = oficina.horario;
                    sucursal.latitud = oficina.latitud;
                    sucursal.longitud = oficina.longitud;
                    sucursal.municipio = oficina.municipio;
                    sucursal.nombre = oficina.nombre;
                    sucursal.telefono = oficina.telefono;
                    sucursal.tipo = oficina.tipo;
                    sucursal.urlImagen = oficina.urlImagen;
                    // Offices are added in the order obtener_oficinas returns them; no filtering
                    // or sorting happens here.
                    listaOficinas.Add(sucursal);
                }
            }
            catch (DatabaseException d)
            {
                throw new ServiceException(d.Message);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return listaOficinas;
        }
    }
}
