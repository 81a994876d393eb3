/*
 * Code-behind for a list page that pushes an ObjetoPage, blank from a button or for a tapped
 * record's IdRegistro, and never stacks two. A message after a new registration pops that page and
 * reloads the list.
 */
using System;
using System.Linq;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObjetosListPage
    {
        private ObjetosListViewModel _vm;

        public ObjetosListPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new ObjetosListViewModel();
            BindingContext = _vm;
        }

        private async void GradientButton_OnClicked(object sender, EventArgs e)
        {
            // Skips the push when an ObjetoPage is already on either stack, so repeated clicks
            // open only one.
            if (Navigation.NavigationStack.All(x => x.GetType() != typeof(ObjetoPage)) &&
                Navigation.ModalStack.All(x => x.GetType() != typeof(ObjetoPage)))
            {
                
                MessagingCenter.Subscribe<ObjetoViewModel>(this, "ObjetoRegistrado", 
                    (model) => {
                        // Unsubscribing first makes the handler run once per opened page, so later
                        // messages don't pop or reload again.
                        MessagingCenter.Unsubscribe<ObjetoViewModel>(this, "ObjetoRegistrado");
                        Navigation.PopAsync();
                        _vm.Buscar(); });
                await Navigation.PushAsync(new ObjetoPage());
            }
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Tapped items that aren't RegistrosUser are ignored.
            if (e.Item is Entities.RegistrosUser item)
            {
                ObjetoPage pag = new ObjetoPage(item.IdRegistro);
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(ObjetoPage)) &&
                    Navigation.ModalStack.All(x => x.GetType() != typeof(ObjetoPage)))
                    await Navigation.PushAsync(pag);
            }
        }
    }
}
