/*
 * Holds a controllable device and its open or closed state for binding. Setting Estado updates the
 * lock icon and raises change events for every dependent property. Icono stays null until Estado
 * is first assigned.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Hardware : ObservableEntity
    {
        public int IdHardware { get; set; }
        public string Nombre { get; set; }
        public string Lugar { get; set; }

        bool _estado;
        public bool Estado
        {
            get { return _estado; }
            // Icono is set before the notifications. EstadoBool and IconoColor are computed, so
            // they only refresh because this setter raises them.
            set
            {
                _estado = value;
                // True selects the open lock and false the closed lock. The Icono setter raises
                // its own change event.
                Icono = value ? Icon.FAUnlock : Icon.FALock;
                OnPropertyChanged(nameof(Estado));
                OnPropertyChanged(nameof(EstadoBool));
                OnPropertyChanged(nameof(IconoColor));
            }
        }

        [JsonIgnore]
        public bool EstadoBool => Estado;
        [JsonIgnore]
        public string Icono
        {
            get { return _icono; }
            set { _icono = value; OnPropertyChanged(nameof(Icono)); }
        }
        string _icono;
        [JsonIgnore]
        public Color IconoColor => Estado ? Color.Green : Color.Red;
    }
}
