/*
 * A participant with an id, a name and an EsSocio flag.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Participantes
    {
        public long Id { get; set; }
        public string Nombre { get; set; }
        public bool EsSocio { get; set; }
    }
}
