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
            this.BindingContext = _vm;
            _vm.PropertyChanged += _vm_PropertyChanged; 
        }

        private void _vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsLoading" && _vm.IsLoading == false)
            {
                if (_vm != null && _vm.Restaurantes.Count > 0)
                {
                    // At 210 per row (RowHeight is 200 in the XAML), 5 restaurants request a
                    // height of 1050.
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

                // Nothing is pushed while a page of this type is on either stack, so repeated taps
                // open one dish list.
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
                // Loads only while the list is empty, so coming back from a dish list keeps the
                // loaded data. An empty result reloads on every appearance.
                if (_vm.Restaurantes == null || _vm.Restaurantes.Count == 0)
                {
                    _vm.Buscar();
                }
            }
        }
    }
}
