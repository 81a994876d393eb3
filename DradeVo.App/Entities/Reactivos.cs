/*
 * A selectable item with optional image, video and document URLs. It derives from ObservableEntity
 * so that a bound view refreshes when Selected changes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Reactivos : ObservableEntity
    {
        public int IdReactivo { get; set; }
        public string ReactivoName { get; set; }
        public string Descripcion { get; set; }
        public string UrlImagen { get; set; }
        public string UrlVideo { get; set; }
        public string UrlDocumento { get; set; }

        bool? _selected;
        /// <summary>
        /// Setting Selected also raises IconSelected and IconColor, because both are computed from
        /// it and would otherwise stay stale on screen.
        /// </summary>
        public bool? Selected
        {
            get { return _selected; }
            set { _selected = value; OnPropertyChanged(nameof(Selected)); OnPropertyChanged(nameof(IconSelected)); OnPropertyChanged(nameof(IconColor)); }
        }

        [JsonIgnore]
        public string IconSelected => Selected == true ? Icon.FACheckCircle : Icon.FACircle;
        [JsonIgnore]
        public Color IconColor => Selected == true ? Color.Green : Color.Gray;
        [JsonIgnore]
        public bool HasImagen => !string.IsNullOrWhiteSpace(UrlImagen);
        [JsonIgnore]
        public bool HasVideo => !string.IsNullOrWhiteSpace(UrlVideo);
        [JsonIgnore]
        public bool HasDocumento => !string.IsNullOrWhiteSpace(UrlDocumento);
    }
}
