using Xamarin.Forms;

namespace DradeVo.App.Views
{
    // The named elements that NuevoEventoPage.InitializeComponent.cs assigns.
    public partial class NuevoEventoPage
    {
        private Picker ZonasPicker, AreasPicker, Reserva, RecursoPicker;
        private StackLayout StackParticipantes, StackParticipantesInputs;
    }
}
