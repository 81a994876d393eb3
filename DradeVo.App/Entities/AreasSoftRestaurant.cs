/*
 * Maps a SoftRestaurant area. The numeric Id is separate from IdArea, which is a string.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class AreasSoftRestaurant
    {
        public long Id { get; set; }
        public string IdArea { get; set; }
        public string Nombre { get; set; }
    }
}
