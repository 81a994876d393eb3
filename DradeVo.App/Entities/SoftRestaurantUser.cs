/*
 * Identifies a SoftRestaurant client by IdClienteSoftRestaurant and User, with an EsInvitado flag
 * and the Invitado name.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Entities
{
    public class SoftRestaurantUser
    {
        public string IdClienteSoftRestaurant { get; set; }
        public string User { get; set; }
        public bool EsInvitado { get; set; }
        public string Invitado { get; set; }
    }
}
