/*
 * A result carrying an integer Codigo together with an IdZona.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class ResultNumeroAccion
    {
        public int Codigo { get; set; }
        public int IdZona { get; set; }
    }
}
