/*
 * Carries an associated account: its user id, name, email, photo and whether it has been accepted.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class CuentaAsociada
    {
        public long User { get; set; }
        public string Nombre { get; set; }
        public string Correo { get; set; }
        public string Foto { get; set; }
        public bool Aceptado { get; set; }
    }
}
