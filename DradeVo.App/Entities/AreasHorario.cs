/*
 * Gives one opening window, as start and end times, for a catalogue day id.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class AreasHorario
    {
        public int IdCatalogoDia { get; set; }
        public TimeSpan HoraInicio { get; set; }
        public TimeSpan HoraFin { get; set; }
    }
}
