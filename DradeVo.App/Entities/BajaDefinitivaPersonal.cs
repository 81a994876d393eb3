/*
 * Carries a request to remove a personnel record for good, with its reason and a file as raw
 * bytes.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class BajaDefinitivaPersonal
    {
        public long IdRegistro { get; set; }
        public string Motivo { get; set; }
        public byte[] ArchivoFile { get; set; }
    }
}
