/*
 * Carries a label catalogue entry, with Texto and a TextoEn variant.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Etiquetas
    {
        public int IdCatEtiqueta { get; set; }
        public string Texto { get; set; }
        public string TextoEn { get; set; }
    }
}
