/*
 * Carries a document attached to an area: its name, description and Url.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class DocumentosArea
    {
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Url { get; set; }
    }
}
