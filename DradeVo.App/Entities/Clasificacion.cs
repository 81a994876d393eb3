/*
 * Carries a classification with a long id, a name and an image.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Clasificacion
    {
        public long IdClasificacion { get; set; }
        public string Nombre { get; set; }
        public string Imagen { get; set; }
    }
}
