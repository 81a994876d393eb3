/*
 * Shows a list of emergency phone numbers bound to a view model that the page creates itself, and
 * starts a phone call when an entry is tapped by opening a tel: URI.
 */
using DradeVo.App.ViewModel;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Entities;
using System.Net.Http;

namespace DradeVo.App.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TelefonosEmergenciaPage : ContentPage
    {

        /// <summary>
        /// Created once in the constructor and kept as the page's BindingContext.
        /// </summary>
        TelefonosEmergenciaListViewModel _vm;
        public TelefonosEmergenciaPage()
        {
            // Hides the navigation bar while this page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new TelefonosEmergenciaListViewModel();
            BindingContext = _vm;
        }
        [Obsolete]
        public void ListViewTelefonos_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var telefonoTapped = e.Item as TelefonosEmergencia;
            // The tel: scheme lets the platform's dialer handle the URI; for example, a Telefono
            // of "123" gives "tel:123".
            var url = string.Format("tel:{0}", telefonoTapped.Telefono);
            Device.OpenUri(new Uri(url));

        }
        private async void ViewCell_Appearing(object sender, EventArgs e)
        {
        }
    }
}
