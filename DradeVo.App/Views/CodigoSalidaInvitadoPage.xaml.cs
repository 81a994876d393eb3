/*
 * Shows the guest exit-code screen without a navigation bar, binds it to its own view model and
 * closes itself when that view model raises certain property-change notifications. A "Close"
 * notification while the view model is active shows a localized alert and then pops the page,
 * while "CloseError" pops it with no alert.
 */
namespace DradeVo.App.Views {
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class CodigoSalidaInvitadoPage : Xamarin.Forms.ContentPage {
        
        private global::DradeVo.App.ViewModel.CodigoSalidaInvitadoViewModel _vm;

		public CodigoSalidaInvitadoPage() {
            this.SetValue(global::Xamarin.Forms.NavigationPage.HasNavigationBarProperty, false);
            this.InitializeComponent();

            _vm = new ViewModel.CodigoSalidaInvitadoViewModel();
            _vm.PropertyChanged += _vm_PropertyChanged;
            BindingContext = _vm;

            ImagenZona.Source = Helpers.Settings.LogoZona;
        }

        private void _vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Strings are looked up in the current Multilingual culture, so the alert follows the
            // language chosen in the app.
            ResourceManager resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // A "Close" notification while the view model is inactive is ignored.
            if (e.PropertyName == "Close" && _vm.Active)
            {
                // The alert task is not awaited, so the page is popped right after the alert
                // appears, not after it is dismissed.
                DisplayAlert(resourceManager.GetString("PasedeSalida", ci), resourceManager.GetString("ElCodigoHaCaducado", ci), "OK");
                Cerrar();
            }

            if(e.PropertyName == "CloseError")
            {
                Cerrar();
            }
        }

        private void Cerrar()
        {
            // Popping happens only if a page of this type is on the navigation or modal stack.
            if (Navigation.NavigationStack.Any(x => x.GetType() == typeof(CodigoSalidaInvitadoPage)) ||
                        Navigation.ModalStack.Any(x => x.GetType() == typeof(CodigoSalidaInvitadoPage)))
            {
                this.Navigation.PopAsync();
            }
        }
	}
}
