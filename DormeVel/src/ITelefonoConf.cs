/*
 * A phone-number contract whose async operations each take a uuid alongside the number or token,
 * while the confirmed check, the backup call and the two test variants run synchronously without
 * one.
 */
using System.Threading.Tasks;

namespace DormeVel
{
    public interface ITelefonoConf
    {
        Task agregarTelefono(string telefono, string uuid);
        Task editarTelefono(string telefono, string uuid);
        Task confirmarToken(string token, string uuid);
        bool esConfirmado();
        Task solicitarToken(string uuid);
        void respladarTelefono(string telefono);
        void agregarTelefonoForAppleTest(string telefono);
        void confirmarTokenForAppleTest(string token);
    }
}
