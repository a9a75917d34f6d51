/*
 * A family phone-number contract in which the async add, edit and delete calls take a uuid, with
 * edit and delete also taking an int id; listing TelefonoFamiliar entries and backing one up run
 * synchronously.
 */
using DormeVel.DB.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DormeVel
{
    public interface ITelefonoFamiliarConf
    {
        Task agregarTelefonoFamiliar(string telefono,string uuid);
        Task editarTelefonoFamiliar(int id,string telefono, string uuid);
        Task eliminarTelefonoFamiliar(int id, string telefono, string uuid);
        List<TelefonoFamiliar> obtener_telefonos_familiares();
        void respaldarTelefonoFamiliar(string telefono);
    }
}
