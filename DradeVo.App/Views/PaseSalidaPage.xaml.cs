/*
 * Shows a page without a navigation bar whose view model drives navigation. When either of two
 * selection properties changes to a non-null entry, the handler creates an instance of that
 * entry's page type, pushes it onto the navigation stack, then clears the selection.
 */
using System;
using System.ComponentModel;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaseSalidaPage : ContentPage
    {
        PaseSalidaViewModel _vm;

        public PaseSalidaPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            _vm = new PaseSalidaViewModel();
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
        }

        private async void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PantallaSeleccionada")
            {
                var pagina = _vm.PantallaSeleccionada;
                if (pagina != null)
                {
                    // PageType needs a public parameterless constructor, because
                    // Activator.CreateInstance is called here with no arguments.
                    var item = Activator.CreateInstance(pagina.PageType) as Page;
                    await Navigation.PushAsync(item);
                    // If this setter raises PropertyChanged again, the null check above ends that
                    // nested call without pushing another page.
                    _vm.PantallaSeleccionada = null;
                }
            }

            if (e.PropertyName == "PantallaPrincipalSeleccionada")
            {
                var pagina = _vm.PantallaPrincipalSeleccionada;
                if (pagina != null)
                {
                    var item = Activator.CreateInstance(pagina.PageType) as Page;
                    await Navigation.PushAsync(item);
                    _vm.PantallaPrincipalSeleccionada = null;
                }
            }
        }
    }
}
