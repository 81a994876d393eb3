/*
 * Runs the shopping-cart screen. The page hides its navigation bar, uses a new view model as its
 * binding context and closes itself when that view model raises a "Cerrar" change. Tapping a cart
 * row opens a detail page for that item.
 */
using System;
using System.ComponentModel;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace DradeVo.App.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarritoPage : ContentPage {
        private CarritoViewModel _vm;

        public CarritoPage() {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new CarritoViewModel();
            BindingContext = _vm;
            _vm.PropertyChanged += _vm_PropertyChanged;
        }

        private void _vm_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Other property changes are left to the bindings.
            if (e.PropertyName == "Cerrar") {
                Navigation.PopAsync();
            }
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e) {
            var cartItem = e.Item as DetallePedidoCart;
            // Taps on items that are not cart entries do nothing.
            if (cartItem != null)
                await Navigation.PushAsync(new AlimentoDetailPage(cartItem.IdAlimento, cartItem.IdDetallePedido));
        }
    }
}
