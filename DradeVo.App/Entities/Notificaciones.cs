/*
 * Holds a notice that may also be a fine (IsMulta, MotivoMulta, MontoMulta, Images) and may carry
 * a video and up to three attachment URLs. The Has* flags turn those URLs into visibility switches
 * for the view.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Notificaciones
    {
        public long IdNotificacion { get; set; }
        public int? IdZona { get; set; }
        public string Titulo { get; set; }
        public string Descripcion { get; set; }
        public DateTime Fecha { get; set; }
        public string Imagen { get; set; }
        public string ImagenDetalle { get; set; }
        public string UrlVideo { get; set; }
        public string UrlPfd { get; set; }
        public string UrlPdf1 { get; set; }
        public string UrlPdf2 { get; set; }
        public bool IsMulta { get; set; }
        public bool Contestar { get; set; }
        public string MotivoMulta { get; set; }
        /// <summary>
        /// Kept as text, so nothing here does arithmetic on the amount.
        /// </summary>
        public string MontoMulta { get; set; }
        public List<MultaImagen> Images { get; set; }
        public string PageToOpen { get; set; }
        public string Parameters { get; set; }

        [JsonIgnore]
        public string FechaString => Fecha.ToString("dd/MM/yyyy");
        [JsonIgnore]
        public bool HasVideo => !string.IsNullOrWhiteSpace(UrlVideo);
        [JsonIgnore]
        public bool HasAdjunto1 => !string.IsNullOrWhiteSpace(UrlPfd);
        [JsonIgnore]
        public bool HasAdjunto2 => !string.IsNullOrWhiteSpace(UrlPdf1);
        [JsonIgnore]
        public bool HasAdjunto3 => !string.IsNullOrWhiteSpace(UrlPdf2);
        [JsonIgnore]
        public bool HasArchivo => HasAdjunto1;
        [JsonIgnore]
        public bool ShowBotonContestar => Contestar;
    }
}
