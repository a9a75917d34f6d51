/*
 * Pairs a configured policy with its locally stored detail record so both can travel together;
 * neither reference is checked or required to match the other.
 */
using DormeVel.DB.Entities;

namespace DormeVel.Modelo.Informacion
{
    public class PolizaConDetalle
    {
        private Configuracion.Poliza poliza;
        private DetallePoliza polizaDetalle;

        public Configuracion.Poliza Poliza { get => poliza; set => poliza = value; }
        public DetallePoliza PolizaDetalle { get => polizaDetalle; set => polizaDetalle = value; }
    }
}
