/*
 * Carries one consumption charge: its id, concept, date and total.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Consumo
    {
        public long Id { get; set; }
        public string Concepto { get; set; }
        public DateTime Fecha { get; set; }
        public decimal Total { get; set; }

        /// <summary>
        /// The date is shown as day/month/year, with no time.
        /// </summary>
        [JsonIgnore]
        public string FechaString => Fecha.ToString("dd/MM/yyyy");
    }
}
