/*
 * Shows a list of Consumo items for a given month and year through a ConsumosListViewModel bound
 * to the page, and calls its Buscar method to load more whenever the last item scrolls into view.
 */
using System;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumosListPage : ContentPage
    {
        private ConsumosListViewModel _vm;
        
        public ConsumosListPage(int Mes, int Anio)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            
            InitializeComponent();
            
            _vm = new ConsumosListViewModel(Mes, Anio);
            
            BindingContext = _vm;
        }

        private void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        private void Cell_OnAppearing(object sender, EventArgs e)
        {
        }

        private void ListView_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Skipping while loading avoids a second Buscar call, and an empty list would make
            // Count - 1 index out of range.
            if (_vm.IsLoading || _vm.Consumos.Count == 0)
            {
                return;
            }

            var item = (Consumo) e.Item;
            var last = _vm.Consumos[_vm.Consumos.Count - 1];

            // Matching by Id means only the last item currently in the list triggers the next
            // search.
            if (item.Id == last.Id)
            {
                _vm.Buscar();
            }
        }
    }
}
