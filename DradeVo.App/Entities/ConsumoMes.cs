using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    /// <summary>
    /// Holds the total consumed in one month of a year.
    /// </summary>
    public class ConsumoMes
    {
        public int Mes { get; set; }
        public int Anio { get; set; }
        public decimal Total { get; set; }

        [JsonIgnore]
        public string FechaString => new DateTime(Anio, Mes < 1 || Mes > 12 ? 1 : Mes, 1).ToString("MMMM yyyy");
    }
}
