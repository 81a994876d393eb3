/*
 * Links a device Token to IdPersona and PersonaRegistro, both 64-bit ids.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class NotificacionDevice
    {
        public long IdPersona { get; set; }
        public long PersonaRegistro { get; set; }
        public string Token { get; set; }
    }
}
