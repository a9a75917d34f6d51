/*
 * A contract for catalog data: two async fill operations and synchronous reads of Estados,
 * Municipios filtered by a state id, Marca, TColor and SucursalDetalles lists. It also reads a
 * double database version and saves it given a path string.
 */
using DormeVel.DB.Entities;
using DormeVel.Rest.Modelo.Informacion;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel.Servicios
{
    public interface ICatalogos
    {
        Task llenarBaseDatos();
        Task llenarCatalogoPreguntas();
        List<Estados> obtenerEstados();
        List<Municipios> obtenerMunicipios(string idEstado);
        double obtenerDBVersion();
        void guardarDBVersion(string path);
        List<Marca> obtenerMarcas();
        List<TColor> obtenerColores();
        List<SucursalDetalles> obtenerOficinas();
    }
}
