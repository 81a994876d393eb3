/*
 * Declares the page's two labels, picker, entry, five camera icons and five image stacks as
 * private fields, so the page's code can reach them by name.
 */
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    // The named elements that NuevoIncidenteSeguridadPage's C# InitializeComponent assigns.
    public partial class NuevoIncidenteSeguridadPage
    {
        private Label LabelZona, LabelDescripcion;
        private Picker ZonasPicker;
        private Entry EntryDescripcion;
        private FontAwesomeIcon Camara, Camara1, Camara2, Camara3, Camara4;
        private StackLayout ImagenIncidente, ImagenIncidente1, ImagenIncidente2, ImagenIncidente3, ImagenIncidente4;
    }
}
