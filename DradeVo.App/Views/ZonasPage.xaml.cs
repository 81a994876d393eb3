/*
 * Lists zones through a bound view model and, when one is tapped, keeps it and stores its name,
 * id, logo and coordinates in the app settings, then sends a "CerrarZonas" message.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZonasPage : ContentPage
    {
        public Entities.Zonas ZonaSeleccionada;
        private ZonasViewModel viewModel;

        public ZonasPage()
        {
            InitializeComponent();

            viewModel = new ZonasViewModel();
            this.BindingContext = viewModel;
            BackgroundColor = Color.FromHex("#dadee1");
        }


        private void ListViewZonas_OnItemTapped(object sender, ItemTappedEventArgs e) {
            // The zone comes from the list's SelectedItem, not from e.Item, so it relies on the
            // tap having already selected the row.
            var Zona = (Zonas) ((ListView) sender).SelectedItem;
            ZonaSeleccionada = Zona;
            Helpers.Settings.NombreZona = ZonaSeleccionada.Nombre;
            Helpers.Settings.IdZona = ZonaSeleccionada.IdZona;
            Helpers.Settings.LogoZona = ZonaSeleccionada.Imagen;
            // Coordinates are kept as text in settings.
            Helpers.Settings.LatitudZona = ZonaSeleccionada.Latitud.ToString();
            Helpers.Settings.LongitudZona = ZonaSeleccionada.Longitud.ToString();
            // The page itself is passed as the message sender.
            MessagingCenter.Send(this, "CerrarZonas");
        }
    }
}
