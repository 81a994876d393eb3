/*
 * Shows the main food screen: it builds its view model, binds to it, and watches its
 * selected-screen property to push the chosen page onto the navigation stack. Tapping the cart
 * element, or calling OpenCarrito, opens the cart page, and each appearance refreshes the view
 * model's data.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrincipalComidaPage : ContentPage
    {
        private PrincipalComidaViewModel _vm;

        public PrincipalComidaPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new PrincipalComidaViewModel();
            // Subscribed before BindingContext is set, so no change made during binding is missed.
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (sender, args) =>
            {
                await Navigation.PushAsync(new CarritoPage());
            };
            Carrito.GestureRecognizers.Add(tapGestureRecognizer);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returns from pushed pages.
            _vm.Buscar();
        }

        private async void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_vm.PantallaSeleccionada))
            {
                var page = _vm.PantallaSeleccionada;
                if (page != null)
                {
                    // This page type needs a constructor argument, so Activator cannot build it.
                    if (page.PageType == typeof(RestaurantesListPage))
                    {
                        await Navigation.PushAsync(new RestaurantesListPage(0), true);
                        // Resetting to null clears the selection; if that raises the event again,
                        // the null check above skips it.
                        _vm.PantallaSeleccionada = null;
                    }
                    else
                    {
                        // Activator needs a public parameterless constructor.
                        var p = Activator.CreateInstance(page.PageType) as Page;
                        await Navigation.PushAsync(p, true);
                        _vm.PantallaSeleccionada = null;
                    }
                }
            }
        }

        private void MainList_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        public async Task OpenCarrito()
        {
            await Navigation.PushAsync(new CarritoPage());
        }

    }
}
