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

        [JsonIgnore]
        public string FechaReporteStringShort => FechaReporte.ToString("dd/MM/yyyy");
        [JsonIgnore]
        public string Icono => Atendido ? Icon.FACheckCircle : Icon.FAClockO;
    }
}
