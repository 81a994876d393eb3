/*
 * Carries only IdIncidente, the incident id, as a one-field parameter object.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class VicioOcultoNotificacionParameters
    {
        public long IdIncidente { get; set; }
    }
}
