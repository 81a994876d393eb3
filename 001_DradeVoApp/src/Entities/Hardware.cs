using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Hardware
    {
        public int IdHardware { get; set; }
        public string Nombre { get; set; }
        public string Lugar { get; set; }
        public bool Estado { get; set; }

        [JsonIgnore]
        public bool EstadoBool => Estado;
        [JsonIgnore]
        public string Icono { get; set; }
        [JsonIgnore]
        public Color IconoColor => Estado ? Color.Green : Color.Red;
    }
}
