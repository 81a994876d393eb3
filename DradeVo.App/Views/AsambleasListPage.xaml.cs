/*
 * Shows a list of Asamblea items bound to a view model created once per page instance, calls
 * Buscar whenever the page appears, and pushes a CuestionariosListPage for a tapped item.
 */
using System;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AsambleasListPage : ContentPage
    {
        private AsambleaListViewModel _vm;

        public AsambleasListPage()
        {
            InitializeComponent();
            
            NavigationPage.SetHasNavigationBar(this, false);

            _vm = new AsambleaListViewModel();
            BindingContext = _vm;
        }

        protected override  void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including when returning from the pushed page.
            _vm.Buscar();
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The as cast yields null for a tapped item that isn't an Asamblea, and the check
            // below then skips navigation.
            var item = e.Item as Asamblea;
            if (item is object)
            {
                await Navigation.PushAsync(new CuestionariosListPage(item.IdAsamblea, item));
            }
        }

        private async void ViewCell_Appearing(object sender, EventArgs e)
        {
        }
    }
}
