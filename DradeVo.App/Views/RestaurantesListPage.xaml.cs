/*
 * Lists the restaurants of one category and opens their food list when one is tapped. The
 * constructor binds a view model and listens to its changes; OnAppearing asks it to search when
 * nothing is loaded, and when loading ends the list is resized to fit. Taps push an
 * AlimentosListPage only if none is already open.
 */
using System;
using System.Linq;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestaurantesListPage : ContentPage
    {
        RestaurantesViewModel _vm;

        public RestaurantesListPage(int idCategoria)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            _vm = new RestaurantesViewModel(idCategoria);
            BindingContext = _vm;
            _vm.PropertyChanged += _vm_PropertyChanged; 
        }

        private void _vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Resize only once loading has finished, when the collection holds its final count.
            if (e.PropertyName == "IsLoading" && _vm.IsLoading == false)
            {
                if (_vm != null && _vm.Restaurantes.Count > 0)
                {
                    // Each row gets 210 units, so 3 restaurants give a height of 630.
                    MainList.HeightRequest = (_vm.Restaurantes.Count * 210);
                }
            }
        }

        async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Restaurantes;

            if (item != null)
            {
                AlimentosListPage page = new AlimentosListPage(item.IdRestaurant);

                // Both the navigation and modal stacks are checked, so repeated taps don't stack
                // duplicate food pages.
                if ((Navigation.NavigationStack.Any(x => x.GetType() == typeof(AlimentosListPage)) == false))
                {
                    if ((Navigation.ModalStack.Any(x => x.GetType() == typeof(AlimentosListPage)) == false))
                    {
                        await Navigation.PushAsync(page);
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_vm != null)
            {
                // Search only while the list is null or empty, so returning to this page doesn't
                // reload it.
                if (_vm.Restaurantes == null || _vm.Restaurantes.Count == 0)
                {
                    _vm.Buscar();
                }
            }
        }
    }
}
