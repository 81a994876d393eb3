/*
 * Holds a single notification with the page to open and its parameters as text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Notificacion
    {
        public long IdNotificacion { get; set; }
        public long? IdEvento { get; set; }
        public string Titulo { get; set; }
        public string Descripcion { get; set; }
        public DateTime Fecha { get; set; }
        public string PageToOpen { get; set; }
        public string Parameters { get; set; }

        [JsonIgnore]
        public string FechaStr => Fecha.ToString("dd/MM/yyyy hh:mm tt");
    }
}
