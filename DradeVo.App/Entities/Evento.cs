/*
 * Describes a booked event: its time span, area, zone, optional resource, type, reserved places, a
 * photo as a string or bytes, and participants. It adds a display date and a resource check that
 * are both excluded from JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Evento
    {
        public long IdEvento { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        public int IdArea { get; set; }
        public string NombreArea { get; set; }
        public int IdZona { get; set; }
        public int? IdRecurso { get; set; }
        public string NombreRecurso { get; set; }
        public string TextoRecurso { get; set; }
        public int IdTipoEvento { get; set; }
        public int LugaresReserva { get; set; }
        public string Foto { get; set; }
        public byte[] FotoByteArray { get; set; }
        public List<Participantes> Participantes { get; set; }

        [JsonIgnore]
        public string FechaInicioString => FechaInicio.ToString("dd/MM/yyyy hh:mm tt");
        [JsonIgnore]
        public bool HasRecurso => IdRecurso.HasValue && IdRecurso.Value != 0;
    }
}
