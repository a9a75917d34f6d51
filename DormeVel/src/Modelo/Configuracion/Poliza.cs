/*
 * Plain data holder for a configured policy, pairing its identifying values and device type with
 * the insured's name and with renewal and expiry details; every property is an unchecked
 * read-write wrapper over a private field.
 */
using DormeVel.Rest.Modelo;

namespace DormeVel.Modelo.Configuracion
{
    public class Poliza
    {
        /// <summary>
        /// Declared ahead of its backing field; member order inside a C# class has no effect, so
        /// the uuid field further down still backs it.
        /// </summary>
        public string Uuid { get => uuid; set => uuid = value; }

        private string numero;
        private string inciso;
        private string token;
        private TipoDispositivoEnum tipoDispositivo;
        private string alias;
        private string noSerie;
        private string uuid;

        public string Numero { get => numero; set => numero = value; }
        public string Inciso { get => inciso; set => inciso = value; }
        public string Token { get => token; set => token = value; }
        public TipoDispositivoEnum TipoDispositivo { get => tipoDispositivo; set => tipoDispositivo = value; }
        public string Alias { get => alias; set => alias = value; }
        public string NoSerie { get => noSerie; set => noSerie = value; }
        public string Nombre { get => nombre; set => nombre = value; }
        public string AMaterno { get => aMaterno; set => aMaterno = value; }
        public string APaterno { get => aPaterno; set => aPaterno = value; }
        /// <summary>
        /// Renewal is held as an int, not a bool, and nothing here restricts or interprets its
        /// value.
        /// </summary>
        public int isRenovada { get => renovada; set => renovada = value; }
        public string Renovadapor { get => renovadaPor; set => renovadaPor = value; }
        /// <summary>
        /// The expiry is kept as a string, so no date parsing or format check happens here.
        /// </summary>
        public string FechaVencimiento { get => fechaVencimiento; set => fechaVencimiento = value; }

        private string nombre;
        private string aPaterno;
        private string aMaterno;
        private int renovada;
        private string renovadaPor;
        private string fechaVencimiento;
    }
}
