/*
 * Holds one selectable complement of a dish, with price and quantity. Selected raises
 * PropertyChanged so a list can redraw its check state. The other properties do not notify.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Complementos : ObservableEntity
    {
        public int IdComplemento { get; set; }
        public int IdDetalleComplemento { get; set; }
        public int IdAlimento { get; set; }
        public int IdTipo { get; set; }
        public int FaseLista { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Foto { get; set; }
        public decimal PrecioUnitario { get; set; }
        public int Cantidad { get; set; }
        public bool Activo { get; set; }
        public string InstruccionesEspeciales { get; set; }

        bool _selected;
        /// <summary>
        /// This is the only property here that raises PropertyChanged.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; OnPropertyChanged(nameof(Selected)); }
        }

        [JsonIgnore]
        public string NombreDescripcion => Nombre;
        [JsonIgnore]
        public string Precio => PrecioUnitario > 0 ? PrecioUnitario.ToString("C") : string.Empty;
    }
}
