/*
 * New start and end for a renewed guest pass, with MismoDia as a flag.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class PaseInvitadoRenovacion
    {
        public bool MismoDia { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime FechaFin { get; set; }
    }
}
