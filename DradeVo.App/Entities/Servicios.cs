/*
 * A service listing with a description, address, hours, up to three phones and three emails, a web
 * page and optional coordinates. The Has* flags decide which contact entries a view shows.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Servicios
    {
        public long IdServicio { get; set; }
        public string Servicio { get; set; }
        public string Descripcion { get; set; }
        public string Imagen { get; set; }
        public string Direccion { get; set; }
        public string Horario { get; set; }
        public string DiasDisponible { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string Correo1 { get; set; }
        public string Correo2 { get; set; }
        public string Correo3 { get; set; }
        public string PaginaWeb { get; set; }
        /// <summary>
        /// Nullable decimal coordinates; either one may be missing on its own.
        /// </summary>
        public decimal? Latitud { get; set; }
        public decimal? Longitud { get; set; }

        [JsonIgnore]
        public bool HasTelefono1 => !string.IsNullOrWhiteSpace(Telefono1);
        [JsonIgnore]
        public bool HasTelefono2 => !string.IsNullOrWhiteSpace(Telefono2);
        [JsonIgnore]
        public bool HasTelefono3 => !string.IsNullOrWhiteSpace(Telefono3);
        [JsonIgnore]
        public bool HasCorreo1 => !string.IsNullOrWhiteSpace(Correo1);
        [JsonIgnore]
        public bool HasCorreo2 => !string.IsNullOrWhiteSpace(Correo2);
        [JsonIgnore]
        public bool HasCorreo3 => !string.IsNullOrWhiteSpace(Correo3);
        [JsonIgnore]
        public bool HasPaginaWeb => !string.IsNullOrWhiteSpace(PaginaWeb);
    }
}
