/*
 * Binds a new view model as the page's context and pops the page off the navigation stack when
 * that view model reports a change named Cerrar.
 */
using System.ComponentModel;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    public partial class SolicitudesPendientesPage : ContentPage
    {
        SolicitudesPendientesViewModel _vm;
        public SolicitudesPendientesPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new SolicitudesPendientesViewModel();
            BindingContext = _vm;
            // The view model closes the page by raising PropertyChanged for Cerrar; every other
            // property name is ignored.
            _vm.PropertyChanged += _vm_PropertyChanged;
        }
        private async void _vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Cerrar")
            {
             Navigation.PopAsync();
            }
        }
    }
}
