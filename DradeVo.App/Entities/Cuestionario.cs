/*
 * Carries a questionnaire's id, name and start date, plus a day-month-year display string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Cuestionario
    {
        public int IdCuestionario { get; set; }
        public string Nombre { get; set; }
        public DateTime FechaInicio { get; set; }

        [JsonIgnore]
        public string FechaInicioString => FechaInicio.ToString("dd/MM/yyyy");
    }
}
