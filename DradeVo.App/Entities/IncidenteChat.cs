/*
 * Holds one chat message of an incident: who sent it, when, its text, an image and an attachment.
 * Display flags tell a view which parts to show.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class IncidenteChat
    {
        public long Id { get; set; }
        public long IdIncidente { get; set; }
        public string Mensaje { get; set; }
        public DateTime Fecha { get; set; }
        /// <summary>
        /// Holds TipoUsuarioMensajes values.
        /// </summary>
        public int TipoEnvio { get; set; }
        public bool Activo { get; set; }
        public string UsuarioAdmin { get; set; }
        public string Imagen { get; set; }
        public byte[] ImagenBytes { get; set; }
        public string UrlAdjunto { get; set; }

        [JsonIgnore]
        public bool ShowImage => !string.IsNullOrWhiteSpace(Imagen);
        [JsonIgnore]
        public bool ShowArchivo => !string.IsNullOrWhiteSpace(UrlAdjunto);
        [JsonIgnore]
        public bool ShowText => !string.IsNullOrWhiteSpace(Mensaje);
    }
}
