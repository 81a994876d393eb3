/*
 * Data sent to create an account: name, email, password and Nip, the NumeroAccion text, integer
 * type and zone ids, and an optional photo as bytes.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class SignUpUser
    {
        public string Nombres { get; set; }
        public string ApellidoPaterno { get; set; }
        public string Correo { get; set; }
        public string Password { get; set; }
        public string Nip { get; set; }
        public string NumeroAccion { get; set; }
        public int IdTipo { get; set; }
        public int IdZona { get; set; }
        public byte[] Foto { get; set; }
    }
}
