/*
 * Holds a VicioOculto incident with its appointment data, rating and message thread as the server
 * sends them. The two JsonIgnore properties are computed for display, so Newtonsoft.Json neither
 * writes nor reads them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class IncidenteVicioOculto
    {
        public long IdIncidente { get; set; }
        public string ZonaCasa { get; set; }
        public string Falla { get; set; }
        public string Descripcion { get; set; }
        public string Foto { get; set; }
        public string Estatus { get; set; }
        public bool Atendido { get; set; }
        public DateTime FechaReporte { get; set; }
        public DateTime? FechaCita { get; set; }
        public string EstatusCita { get; set; }
        public bool ShowPropuesta { get; set; }
        public int? Calificacion { get; set; }
        public string Observaciones { get; set; }
        public List<MensajeVicioOculto> Mensajes { get; set; }

        [JsonIgnore]
        public string FechaReporteStringShort => FechaReporte.ToString("dd/MM/yyyy");
        [JsonIgnore]
        public string Icono => Atendido ? Icon.FACheckCircle : Icon.FAClockO;
    }

    /// <summary>
    /// One entry of Mensajes, with EsAdministracion as a flag carried from the server.
    /// </summary>
    public class MensajeVicioOculto
    {
        public string Mensaje { get; set; }
        public DateTime Fecha { get; set; }
        public bool EsAdministracion { get; set; }
    }
}
