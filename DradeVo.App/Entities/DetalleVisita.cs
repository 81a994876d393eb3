/*
 * Carries the full detail of one visit: its access point, type, the visitor and the person
 * visited, nullable entry and exit times, and the vehicle data.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class DetalleVisita
    {
        public long IdVisita { get; set; }
        public string Acceso { get; set; }
        public string Tipo { get; set; }
        public string Nombre { get; set; }
        public string PersonaVisita { get; set; }
        public DateTime? FechaEntrada { get; set; }
        public DateTime? FechaSalida { get; set; }
        public string Marca { get; set; }
        public string Color { get; set; }
        public string Placa { get; set; }
        public string Tarjeton { get; set; }
        /// <summary>
        /// FotoAuto and FotoAutoSalida are strings, separate photos taken at entry and at exit.
        /// </summary>
        public string FotoAuto { get; set; }
        public string FotoAutoSalida { get; set; }
    }
}
