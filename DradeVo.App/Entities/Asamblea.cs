/*
 * Carries an assembly's id, name, description, image and start and end dates, with day-month-year
 * display strings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Asamblea
    {
        public int IdAsamblea { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Imagen { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }

        /// <summary>
        /// JsonIgnore keeps the derived strings out of serialization. The format writes day and
        /// month with two digits and a four-digit year.
        /// </summary>
        [JsonIgnore]
        public string FechaInicioString => FechaInicio.ToString("dd/MM/yyyy");
        [JsonIgnore]
        public string FechaFinString => FechaFin.ToString("dd/MM/yyyy");
    }
}
