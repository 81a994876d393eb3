/*
 * An account opened in SoftRestaurant as a list shows it. Display strings and status icons are
 * computed from its fields and are not serialized.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class SoftRestaurantCuenta
    {
        public long Id { get; set; }
        public string NombreSocio { get; set; }
        public string NombreInvitado { get; set; }
        public DateTime Fecha { get; set; }
        public string Area { get; set; }
        public string Mesero { get; set; }
        public string Mesa { get; set; }
        public int NumeroPersonas { get; set; }
        public bool? AbrioCorrectamente { get; set; }

        [JsonIgnore]
        public string NombreSocioEInvitado => string.IsNullOrWhiteSpace(NombreInvitado) ? NombreSocio : $"{NombreSocio} / {NombreInvitado}";
        [JsonIgnore]
        public string FechasString => Fecha.ToString("dd/MM/yyyy hh:mm tt");
        [JsonIgnore]
        public string AreaMesero => $"{Area} - {Mesero}";
        [JsonIgnore]
        public string MesaPersonas => $"{Mesa} - {NumeroPersonas}";
        [JsonIgnore]
        public bool IconoPendiente => AbrioCorrectamente == null;
        [JsonIgnore]
        public bool IconoAbierta => AbrioCorrectamente == true;
        [JsonIgnore]
        public bool IconoError => AbrioCorrectamente == false;
        [JsonIgnore]
        public Color Color => IconoError ? Color.MistyRose : Color.Transparent;
    }
}
