/*
 * A waiter record for SoftRestaurant; IdMesero is text while Id is a 64-bit number.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class MeserosSoftRestaurant
    {
        public long Id { get; set; }
        public string IdMesero { get; set; }
        public string Nombre { get; set; }
    }
}
