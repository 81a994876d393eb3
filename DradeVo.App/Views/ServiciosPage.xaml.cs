/*
 * Lists the services of one classification and opens a detail page for the tapped service. The
 * view model is built from the classification id and bound as the page's context. It loads through
 * Buscar each time the page appears and again when the cell for the last item in Servicios
 * appears.
 */
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ServiciosPage : ContentPage
    {
        private ServiciosViewModel _vm;

        public ServiciosPage(long idClasificacion)
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            _vm = new ServiciosViewModel(idClasificacion);
            BindingContext = _vm;
        }

        async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (DradeVo.App.Entities.Servicios)((ListView)sender).SelectedItem;
            var servPage = new ServicioPage(new ViewModel.ServicioViewModel(item.IdServicio));

            // Pushes the detail page only when no ServicioPage is already on the navigation or
            // modal stack, so repeated quick taps don't open duplicates.
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(ServicioPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(ServicioPage)))
                {
                    await Navigation.PushAsync(servPage);
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _vm.Buscar();
        }

        async void ViewCell_Appearing(object sender, EventArgs e)
        {
            // IsLoading stops a second Buscar from starting while one runs, and matching the last
            // item limits the call to the final cell.
            if (!_vm.IsLoading && ((ViewCell)sender).BindingContext == _vm.Servicios.LastOrDefault())
            {
                await _vm.Buscar();
            }
        }
    }
}
