/*
 * Shows a page with the navigation bar hidden, bound to a CodigoParaMiViewModel it creates, with
 * the zone logo from Settings. The page listens to the view model's property notifications. A
 * "Close" notification while the view model is Active shows a localized alert and leaves the page.
 * A "CloseError" notification leaves the page without an alert.
 */
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CodigoSalidaParaMiPage : ContentPage
	{
        /// <summary>
        /// One instance serves as both the BindingContext and the source of close notifications.
        /// </summary>
        CodigoParaMiViewModel _vm;

        public CodigoSalidaParaMiPage ()
		{
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent ();

            _vm = new CodigoParaMiViewModel();

            _vm.PropertyChanged += _vm_PropertyChanged;

            BindingContext = _vm;

            ImagenZona.Source = Settings.LogoZona;
        }

        private void _vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The resource manager and culture are read on each notification, so alert text
            // follows the current Multilingual culture.
            var rm = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            if (e.PropertyName == "Close" && _vm.Active)
            {
                DisplayAlert(rm.GetString("PasedeSalida", ci), rm.GetString("ElCodigoHaCaducado", ci), "OK");
                // DisplayAlert is not awaited, so leaving the page starts before the alert is
                // dismissed.
                Cerrar();
            }

            if (e.PropertyName == "CloseError")
            {
                Cerrar();
            }
        }

        void Cerrar()
        {
                 // The pop happens only when a page of this type is found on the navigation or
                 // modal stack. Otherwise nothing happens. The pop is not awaited.
                 if (Navigation.NavigationStack.Any(x => x.GetType() == typeof(CodigoSalidaParaMiPage)) ||
                 Navigation.ModalStack.Any(x => x.GetType() == typeof(CodigoSalidaParaMiPage)))
                {
                            Navigation.PopAsync();
                }
        }
    }
}
