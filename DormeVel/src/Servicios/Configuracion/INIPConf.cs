/*
 * A contract for a NIP guarded by a secret question: list the Preguntas, add or edit the NIP,
 * restore it by question and answer with a bool result, and validate it.
 */
using DormeVel.DB.Entities;
using System.Collections.Generic;

namespace DormeVel.Servicios.Configuracion
{
    public interface INIPConf
    {
        IEnumerable<Preguntas> obtenerPreguntas();
        void agregarNIP(string nip, string pregunta, string respuesta);
        void editarNIP(string nip_anterior, string nuevo_nip);
        bool restaurarNIP(string pregunta_secreta, string respuesta_secreta);
        bool validaNIP();
    }
}
