/*
 * Holds one time slot of an area on a date, for a bindable list. The slot counts as available only
 * when Disponible is true and Ocupado is false. Both the icon and the localized text are derived
 * from that rule.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class HorarioAreas : ObservableEntity
    {
        public DateTime Fecha { get; set; }
        /// <summary>
        /// HoraInicio does not notify. HoraFin, Texto, Disponible and Ocupado each raise
        /// PropertyChanged.
        /// </summary>
        public TimeSpan HoraInicio { get; set; }

        TimeSpan _horaFin;
        public TimeSpan HoraFin
        {
            get { return _horaFin; }
            set { _horaFin = value; OnPropertyChanged(nameof(HoraFin)); }
        }

        string _texto;
        public string Texto
        {
            get { return _texto; }
            set { _texto = value; OnPropertyChanged(nameof(Texto)); }
        }

        public string LugaresDisponibles { get; set; }

        bool _disponible;
        public bool Disponible
        {
            get { return _disponible; }
            set { _disponible = value; OnPropertyChanged(nameof(Disponible)); }
        }

        bool _ocupado;
        public bool Ocupado
        {
            get { return _ocupado; }
            set { _ocupado = value; OnPropertyChanged(nameof(Ocupado)); }
        }

        [JsonIgnore]
        public string Icono => Disponible && !Ocupado ? Icon.FACheckCircle : Icon.FATimesCircle;
        [JsonIgnore]
        public string TextoDisponible => new ResourceManager("DradeVo.App.Resources.AppResources", typeof(HorarioAreas).GetTypeInfo().Assembly)
            .GetString(Disponible && !Ocupado ? "Disponible" : "NoDisponible", CultureInfo.CurrentUICulture);
    }
}
