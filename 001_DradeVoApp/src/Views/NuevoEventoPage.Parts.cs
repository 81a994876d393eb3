using Xamarin.Forms;

namespace DradeVo.App.Views
{
    // The named elements that NuevoEventoPage.2's InitializeComponent assigns.
    public partial class NuevoEventoPage
    {
        private Picker ZonasPicker, AreasPicker, Reserva, RecursoPicker;
        private StackLayout StackParticipantes, StackParticipantesInputs;
    }
}
