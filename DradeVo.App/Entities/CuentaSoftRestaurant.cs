/*
 * Holds the data that opens a SoftRestaurant bill. All ids are strings, alongside the guest count
 * and the guest's name.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class CuentaSoftRestaurant
    {
        public string IdCliente { get; set; }
        public string Mesa { get; set; }
        public string IdMesero { get; set; }
        public string IdArea { get; set; }
        public string IdEstacion { get; set; }
        public int NumeroPersonas { get; set; }
        public string NombreInvitado { get; set; }
    }
}
