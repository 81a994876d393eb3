/*
 * Holds one visit row from a search: its access point, entry and exit times, the visitor and the
 * person visited, and vehicle details.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Busqueda
    {
        public long IdVisita { get; set; }
        public int? Id { get; set; }
        public int? IdAcceso { get; set; }
        public string Acceso { get; set; }
        /// <summary>
        /// FechaEntrada and FechaSalida are nullable, so a visit may lack one or both times.
        /// </summary>
        public DateTime? FechaEntrada { get; set; }
        public DateTime? FechaSalida { get; set; }
        public string NombreCompleto { get; set; }
        public string PersonaVisita { get; set; }
        public string Marca { get; set; }
        public string Color { get; set; }
        public string Placa { get; set; }
        public string Tarjeton { get; set; }
    }
}
