/*
 * A suggestion text with an optional photo as raw bytes.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class SugerenciaApp
    {
        public string Descripcion { get; set; }
        public byte[] FotoBytes { get; set; }
    }
}
