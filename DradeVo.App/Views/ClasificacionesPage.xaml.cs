/*
 * Code-behind for a page listing classifications: it creates and binds its view model, calls the
 * view model's Buscar each time it appears, sizes the list once loading ends, and opens a services
 * page for a tapped item.
 */
using System;
using System.Linq;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClasificacionesPage : ContentPage
    {
        private ClasificacionesViewModel _vm;
        public ClasificacionesPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new ClasificacionesViewModel();
            // Subscribing here, before OnAppearing runs Buscar, lets the page see every later
            // IsLoading change.
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
        }

        private void VmOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_vm.IsLoading))
            {
                if (!_vm.IsLoading && _vm != null && _vm.Clasificaciones.Count > 0)
                {
                    // Each item gets a fixed 210 units, so three classifications give a list 630
                    // tall; an empty result keeps the previous height.
                    MainList.HeightRequest = _vm.Clasificaciones.Count * 210;
                }
            }
        }
        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Clasificacion;
            // Both stacks are checked so repeated taps don't push a second ServiciosPage while one
            // is already open.
            if (Navigation.NavigationStack.Any(x => x.GetType() == typeof(ServiciosPage)) == false)
            {
                if (Navigation.ModalStack.Any(x => x.GetType() == typeof(ServiciosPage)) == false)
                {
                    await Navigation.PushAsync(new ServiciosPage(item.IdClasificacion));
                }
            }  
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _vm.Buscar();
        }

        private async void ViewCell_Appearing(object sender, EventArgs e)
        {
        }
    }
}
