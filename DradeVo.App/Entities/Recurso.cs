/*
 * A bookable resource; TiempoReservaHoras is a decimal count of hours, so 1.5 means ninety
 * minutes.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Recurso
    {
        public int IdRecurso { get; set; }
        public string Nombre { get; set; }
        public decimal TiempoReservaHoras { get; set; }
    }
}
