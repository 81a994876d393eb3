/*
 * Holds the short form of a child area as listed inside its parent Areas.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class AreasHijo
    {
        public int IdArea { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Imagen { get; set; }
    }
}
