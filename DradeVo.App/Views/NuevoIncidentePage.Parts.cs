/*
 * Numbered camera icons and frames pair with the photo slot of the same number. The unsuffixed
 * pair uses the parameterless TakePicture and PickPicture calls.
 */
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    // The named elements that NuevoIncidentePage.InitializeComponent.cs assigns.
    public partial class NuevoIncidentePage
    {
        private Label LabelZona, LabelArea, LabelDescripcion;
        private Picker ZonasPicker, AreasPicker;
        private Editor EntryDescripcion;
        private FontAwesomeIcon Camara, Camara1, Camara2, Camara3, Camara4;
        private StackLayout ImagenIncidente, ImagenIncidente1, ImagenIncidente2, ImagenIncidente3, ImagenIncidente4;
    }
}
