/*
 * Shows a full-screen page bound to its own view model and closes it when the view model raises
 * property-change notices. A "Close" notice while the view model is Active shows an expired-code
 * alert, then pops; "CloseError" pops with no alert.
 */
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CodigoSalidaUberPage : ContentPage
    {
        CodigoSalidaUberViewModel _vm;
        public CodigoSalidaUberPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new CodigoSalidaUberViewModel();
            _vm.PropertyChanged += _vm_PropertyChanged;
            BindingContext = _vm;
            ImagenZona.Source = Settings.LogoZona;
        }

        void _vm_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Alert text comes from the AppResources resource set in TranslateExtension's
            // assembly, using the plugin's current culture.
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            if (e.PropertyName == "Close" && _vm.Active)
            {
                // DisplayAlert is not awaited, so Cerrar runs while the alert is still showing.
                DisplayAlert(resmgr.GetString("PasedeSalida", ci), resmgr.GetString("ElCodigoHaCaducado", ci), "OK");
                Cerrar();

            }
            if(e.PropertyName == "CloseError")
            {
                Cerrar();
            }
        }

        void Cerrar()
        {
            // Pops only while an instance of this page type is still on the navigation or modal
            // stack.
            if (Navigation.NavigationStack.Any(x => x.GetType() == typeof(CodigoSalidaUberPage)) || 
            Navigation.ModalStack.Any(x => x.GetType() == typeof(CodigoSalidaUberPage)))
            {
                Navigation.PopAsync();
            }
        }
    }
}
