/*
 * Maps a SoftRestaurant station. The numeric Id is separate from IdEstacion, which is a string.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class EstacionesSoftRestaurant
    {
        public long Id { get; set; }
        public string IdEstacion { get; set; }
        public string Descripcion { get; set; }
    }
}
