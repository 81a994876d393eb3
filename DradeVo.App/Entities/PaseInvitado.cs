/*
 * Holds a guest pass and the display values a list row shows for it. The JsonIgnore properties are
 * computed and are not serialized.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class PaseInvitado
    {
        public long IdPaseInvitado { get; set; }
        public int? IdTipoPaseInvitadoo { get; set; }
        public long? IdRegistroUser { get; set; }
        public string NombreInvitado { get; set; }
        public string ApellidoPInvitado { get; set; }
        public string ApellidoMInvitado { get; set; }
        public string Correo { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime FechaFin { get; set; }
        public bool? Favorito { get; set; }
        public bool Expirado { get; set; }
        public bool PaseLimitado { get; set; }
        public bool NecesitaEstacionamiento { get; set; }
        public int? IdAreaDestino { get; set; }
        public string Hash { get; set; }

        [JsonIgnore]
        public string FechasString => Fecha.Date == FechaFin.Date ? Fecha.ToString("dd/MM/yyyy") : Fecha.ToString("dd/MM/yyyy") + " - " + FechaFin.ToString("dd/MM/yyyy");
        [JsonIgnore]
        public bool IconoFavorito => Favorito == true;
        [JsonIgnore]
        public bool IconoQr => !Expirado;
        [JsonIgnore]
        public Color Color => Expirado ? Color.LightGray : Color.Transparent;
    }
}
