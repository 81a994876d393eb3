/*
 * Shows monthly consumption rows bound to a page-owned ConsumoViewModel, with the navigation bar
 * hidden; tapping a row pushes a ConsumosListPage built from that row's Mes and Anio.
 */
using DradeVo.App.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumoPage : ContentPage
    {
        ConsumoViewModel _vm;
        public ConsumoPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new ConsumoViewModel();
            BindingContext = _vm;
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast throws if a tapped item is not a ConsumoMes, so the list must be bound only
            // to ConsumoMes items.
            var item = (Entities.ConsumoMes)e.Item;
            await Navigation.PushAsync(new ConsumosListPage(item.Mes, item.Anio));
        }
        void Cell_OnAppearing(object sender, EventArgs e)
        {
        }
        private async void ListView_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

        }
    }
}
