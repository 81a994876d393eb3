/*
 * A user profile whose photo comes as a URI (FotoUri) or as bytes (Foto).
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class ProfileUser
    {
        public string Nombres { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        public string Correo { get; set; }
        public string FotoUri { get; set; }
        public byte[] Foto { get; set; }

        [JsonIgnore]
        public string NombreCompleto => $"{Nombres} {ApellidoPaterno} {ApellidoMaterno}".Trim();
    }
}
