/*
 * Number of passes remaining (Restantes) under an idModalidad.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class PasesInvitadoRestantes
    {
        public int Restantes { get; set; }
        public int idModalidad { get; set; }
    }
}
