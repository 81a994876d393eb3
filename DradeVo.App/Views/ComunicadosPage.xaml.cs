/*
 * Code-behind for a page that lists notices. It builds its view model, reloads the logo and list
 * each time the page appears, opens a detail page for a tapped item, forwards delete menu clicks
 * to the view model, and asks for more items when the last listed item scrolls into view.
 */
using System;
using System.Linq;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComunicadosPage : ContentPage
    {
        ComunicadosViewModel _vm;

        public ComunicadosPage()
        {
            Init(true);
        }

        public ComunicadosPage(bool isTab)
        {
            Init(isTab);
        }

        /// <summary>
        /// The ItemAppearing handler is attached only after InitializeComponent, because
        /// comunicadosListView exists only once the XAML has loaded.
        /// </summary>
        private void Init(bool isTab)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new ComunicadosViewModel(isTab);
            BindingContext = _vm;

            ImagenLogo.Source = Settings.LogoZona;
            comunicadosListView.ItemAppearing += ListView_ItemAppearing;
        }

        async void SampleListView_OnItemTapped(object sender, ItemTappedEventArgs e)    
        {    
            if (e.Item is Notificaciones selectedItem)
            {
                if (selectedItem.IsMulta)
                {
                    // Rapid repeated taps push only one MultaPage, since a push happens only when
                    // none is already in the navigation or modal stack.
                    var isNotPresent = Navigation.NavigationStack.All(x => x.GetType() != typeof(MultaPage));
                    if (isNotPresent)
                    {
                        var isNotModal = Navigation.ModalStack.All(x => x.GetType() != typeof(MultaPage));
                        if (isNotModal)
                        {
                            await Navigation.PushAsync(new MultaPage(selectedItem.IdNotificacion));
                        }
                    }
                }
                else
                {
                    // ComunicadoPage follows the same rule as MultaPage: it is pushed only if
                    // absent from both stacks.
                    var isNotPresent = !Navigation.NavigationStack.Any(x => x.GetType() == typeof(ComunicadoPage));
                    if (isNotPresent) {
                        var isNotModal = !Navigation.ModalStack.Any(x => x.GetType() == typeof(ComunicadoPage));
                        if (isNotModal) {
                            await Navigation.PushAsync(new ComunicadoPage(selectedItem.IdNotificacion));
                        }
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ImagenLogo.Source = Settings.LogoZona;
            // The search runs on every appearance, including a return from a detail page.
            _vm.BuscaCommand.Execute(null);
        }

        private void MenuItem_OnClicked(object sender, EventArgs e) {
            if (sender is MenuItem mi) {
                var cp = mi.CommandParameter;
                // A menu item with no CommandParameter does nothing.
                if (cp != null) {
                    _vm.EliminarCommand.Execute(cp);
                }
            }
        }

        void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs itemVisibilityEventArgs) {
            // This guard prevents overlapping loads, and on an empty list it stops the Count - 1
            // index from becoming -1.
            if (_vm.IsLoading || _vm.Comunicados.Count == 0) {
                return;
            }

            var isLastItem = (Notificaciones)itemVisibilityEventArgs.Item;
            var baseList = _vm.Comunicados[_vm.Comunicados.Count - 1];
            // Items are matched by IdNotificacion. With 20 items, only the item whose id equals
            // that at index 19 triggers Buscar.
            if (isLastItem.IdNotificacion == baseList.IdNotificacion) {
                _vm.Buscar();
            }
        }
    }
}
