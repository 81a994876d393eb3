/*
 * Displays a privacy-notice PDF inside a web view with the navigation bar hidden, showing a
 * loading indicator from each navigation's start until its completion.
 */
using DradeVo.App.Helpers;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace DradeVo.App.Views
{
    public partial class AvisodePrivacidadPage : ContentPage
    {
        public bool Aceptado { get; set; }
        public bool perfil { get; set; }
        public AvisodePrivacidadPage()
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            Aceptado = false;
            Loading.IsVisible = true;
            // The address is built once, from the zone and culture in Settings, so later changes
            // to either do not reload it.
            WebViewView.Source = new UrlWebViewSource
            {
                Url = $"https://docs.google.com/gview?embedded=true&url=https://storage.example/documentos/{Settings.IdZona}/aviso_privacidad_{Settings.Culture}.pdf"
            };
            // Navigating and Navigated toggle the same indicator.
            WebViewView.Navigating += (object sender, WebNavigatingEventArgs args) =>
            {
                Loading.IsVisible = true;
            };
            WebViewView.Navigated += (sender, args) =>
            {
                Loading.IsVisible = false;
            };
        }
    }
}
