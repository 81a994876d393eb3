using System;
using Xamarin.Forms;
using Grid = Xamarin.Forms.Grid;
using Plugin.Multilingual;

namespace DradeVo.App.Views.Common
{
    public class Mes
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
    }
    /// <summary>
    /// Event data holding Mes and Anio as plain ints, with nothing checking their range.
    /// </summary>
    public class MonthChangedEventArgs : EventArgs
    {
        public int Mes { get; set; }
        public int Anio { get; set; }
    }
    /// <summary>
    /// Event data pairing a DateTime with a Selected flag, both freely settable.
    /// </summary>
    public class DateClickedEventArgs : EventArgs
    {
        public DateTime Date { get; set; }
        public bool Selected { get; set; }
    }
}
