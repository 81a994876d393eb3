/*
 * A user in a request list: id, name, email and a photo reference as text.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class UserSolicitud
    {
        public long IdUser { get; set; }
        public string Nombre { get; set; }
        public string Correo { get; set; }
        public string Foto { get; set; }
    }
}
