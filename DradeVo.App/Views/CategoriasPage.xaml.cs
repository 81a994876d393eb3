/*
 * Lists categories with the navigation bar hidden, bound to a CategoriasViewModel, and opens the
 * restaurant list for a tapped category by its IdCategoria.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using DradeVo.App.Services;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoriasPage : ContentPage
    {
        CategoriasViewModel _vm;

        public CategoriasPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // The view model is built before the XAML loads and becomes the BindingContext
            // afterwards.
            _vm = new CategoriasViewModel();
            InitializeComponent();
            this.BindingContext = _vm;
            // The handler reacts only when IsLoading turns false.
            _vm.PropertyChanged += _vm_PropertyChanged;
        }

        private async void _vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_vm.IsLoading) && !_vm.IsLoading && _vm != null)
            {
                var cant = _vm.Categoria.Count;
            }
        }

        private async void List_OnFlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tapped item that is not a Categorias gives null and is ignored.
            Categorias item = e.Item as Categorias;
            if (item != null)
            {
                await Navigation.PushAsync(new RestaurantesListPage(item.IdCategoria));
            }
        }
    }
}
