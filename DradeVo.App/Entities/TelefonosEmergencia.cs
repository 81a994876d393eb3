/*
 * An emergency contact: a name, an image reference and the phone number as text.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class TelefonosEmergencia
    {
        public string Nombre { get; set; }
        public string Imagen { get; set; }
        public string Telefono { get; set; }
    }
}
