/*
 * A search hit: an integer Id with NombreCompleto.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class vCondominoBusqueda
    {
        public int Id { get; set; }
        public string NombreCompleto { get; set; }
    }
}
