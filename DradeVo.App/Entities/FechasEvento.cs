/*
 * Holds an event's start and end, with a ready-made text for the pair.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class FechasEvento
    {
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        public string FechasTexto { get; set; }
    }
}
