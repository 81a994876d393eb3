/*
 * A zone, optionally under a parent zone (IdZonaPadre), with coordinates and a selection flag the
 * view reacts to.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Zonas : ObservableEntity
    {
        public int IdZona { get; set; }
        public int? IdZonaPadre { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Imagen { get; set; }
        public decimal? Latitud { get; set; }
        public decimal? Longitud { get; set; }

        bool _seleccionado;
        /// <summary>
        /// Setting Seleccionado also raises BackgroundColor and ActualText, both computed from it,
        /// so the row updates its color and label.
        /// </summary>
        public bool Seleccionado
        {
            get { return _seleccionado; }
            set { _seleccionado = value; OnPropertyChanged(nameof(Seleccionado)); OnPropertyChanged(nameof(BackgroundColor)); OnPropertyChanged(nameof(ActualText)); }
        }

        [JsonIgnore]
        public Color BackgroundColor => Seleccionado ? Color.LightGray : Color.Transparent;
        /// <summary>
        /// A selected zone shows "Actual" on a LightGray row; the others show nothing on a
        /// transparent one.
        /// </summary>
        [JsonIgnore]
        public string ActualText => Seleccionado ? "Actual" : string.Empty;
    }
}
