/*
 * Maps a reported incident as the server returns it. The JsonIgnore properties are computed for
 * display and are skipped by Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Incidentes
    {
        public long IdIncidente { get; set; }
        public string Area { get; set; }
        public string Descripcion { get; set; }
        public string Observaciones { get; set; }
        public string Estatus { get; set; }
        public bool Atendido { get; set; }
        public int? Calificacion { get; set; }
        public DateTime FechaReporte { get; set; }
        public string Foto { get; set; }
        public int SocioMensajesNoLeidos { get; set; }

        [JsonIgnore]
        public string EstatusString => Estatus;
        [JsonIgnore]
        public string FechaReporteString => FechaReporte.ToString("dd/MM/yyyy hh:mm tt");
        [JsonIgnore]
        public string FechaReporteStringShort => FechaReporte.ToString("dd/MM/yyyy");
        [JsonIgnore]
        public string Icono => Atendido ? Icon.FACheckCircle : Icon.FAClockO;
        [JsonIgnore]
        public bool AllowCalificar => Atendido && (Calificacion == null || Calificacion == 0);
    }
}
