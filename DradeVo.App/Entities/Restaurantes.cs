/*
 * A restaurant with its delivery time in minutes; TiempoEntregaString appends " min", so 30 shows
 * as "30 min".
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Restaurantes
    {
        public int IdRestaurant { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Imagen { get; set; }
        public int TiempoEntrega { get; set; }

        [JsonIgnore]
        public string TiempoEntregaString => TiempoEntrega + " min";
    }
}
