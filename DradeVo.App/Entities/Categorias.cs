/*
 * Carries a category with an id, a name and an image.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class Categorias
    {
        public int IdCategoria { get; set; }
        public string Nombre { get; set; }
        public string Imagen { get; set; }
    }
}
