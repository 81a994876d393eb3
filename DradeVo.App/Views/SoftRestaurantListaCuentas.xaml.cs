/*
 * Hides the navigation bar on a Xamarin.Forms page, binds it to a freshly built view model, and
 * passes a menu item's resend click to that view model with the id taken from the item's command
 * parameter.
 */
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoftRestaurantListaCuentas : ContentPage
    {
        /// <summary>
        /// The same instance serves as BindingContext, so resends act on the state the page shows.
        /// </summary>
        private SoftRestaurantListaCuentasViewModel _vm;

        public SoftRestaurantListaCuentas()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            this.InitializeComponent();
            _vm = new SoftRestaurantListaCuentasViewModel();
            this.BindingContext = _vm;
        }

        private void MenuItemReenviar_OnClicked(object sender, System.EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                // The parameter's text must be a whole number, so "42" becomes 42; otherwise Parse
                // throws.
                long id = long.Parse(menuItem.CommandParameter.ToString());
                _vm.Reenviar(id);
            }
        }

        private void ListViewCuentas_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
    }
}
