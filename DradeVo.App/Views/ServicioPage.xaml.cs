/*
 * Shows one service bound to a ServicioViewModel and turns its contact data into actions handed to
 * the device. The constructor wires taps on the web label and three phone labels to open a URI.
 * The button opens driving directions to the service's coordinates in the platform's maps site.
 * Every handler reads _vm.Servicio when it fires, so values loaded after construction are used.
 */
using System;
using System.Globalization;

using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.ViewModel;

using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicioPage : ContentPage
    {
        ServicioViewModel _vm;
        /// <summary>
        /// Delegates to the main constructor with a view model created from 0.
        /// </summary>
        public ServicioPage() : this(new ServicioViewModel(0)) { }
        [Obsolete]
        public ServicioPage(ServicioViewModel viewModel)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // Kept in a field so the tap and click handlers can reach the current Servicio later.
            _vm = viewModel;
            BindingContext = _vm;
            // The label text is opened only when it is an absolute URI; null or relative text is
            // ignored.
            LblPaginaWeb.GestureRecognizers.Add(
            new TapGestureRecognizer(async (view) =>
            {
                // Lógica: abrir la página web
                if (Uri.TryCreate(LblPaginaWeb.Text, UriKind.Absolute, out var uri))
                    Device.OpenUri(uri);
            }));

            Tel1.GestureRecognizers.Add(new TapGestureRecognizer((t =>
            {
               // Builds a tel: URI from the number as stored, so the dialer receives it unchanged.
               Device.OpenUri((new Uri($"tel:{_vm.Servicio.Telefono1}")));
            })));
            Tel2.GestureRecognizers.Add(new TapGestureRecognizer((t =>
            {
                Device.OpenUri((new Uri($"tel:{_vm.Servicio.Telefono2}")));
            })));
            Tel3.GestureRecognizers.Add(new TapGestureRecognizer((view =>
            {
                // lógica para hacer la llamada
                Device.OpenUri((new Uri($"tel:{_vm.Servicio.Telefono3}")));
            })));

        }
        private void Button_OnClicked(object sender, EventArgs e)
        {
            // Both coordinates are nullable; a null one leaves an empty part, giving for example
            // "daddr=,3.7".
            var lat = _vm.Servicio.Latitud;
            var lon = _vm.Servicio.Longitud;

            // Only iOS and Android are handled; on any other platform the click does nothing.
            switch (Device.OS)
            {
                case TargetPlatform.iOS:
                    // Invariant culture keeps a dot separator, so 40.5 never becomes "40,5", which
                    // would be read as a pair.
                    Device.OpenUri(
                      new Uri(
                        $"http://maps.apple.com/?daddr={lat?.ToString(CultureInfo.InvariantCulture)},{lon?.ToString(CultureInfo.InvariantCulture)}"));
                    break;
                case TargetPlatform.Android:
                    Device.OpenUri(
                        new Uri(
                       $"http://maps.google.com/?daddr={lat?.ToString(CultureInfo.InvariantCulture)},{lon?.ToString(CultureInfo.InvariantCulture)}"));
                    break;
            }
        }
    }
}
