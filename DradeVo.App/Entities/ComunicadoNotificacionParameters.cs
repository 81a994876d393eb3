using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    /// <summary>
    /// Holds the notification id sent to fetch a notice. The property name is lowercase as written.
    /// </summary>
    public class ComunicadoNotificacionParameters
    {
        public long idNotificacion { get; set; }
    }
}
