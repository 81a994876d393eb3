/*
 * Lists pets through a bound MascotasListViewModel and opens a MascotaPage, with null for a new
 * entry or with a tapped record's IdRegistro; after a "MascotaRegistrada" message it returns here
 * and reloads the list.
 */
using System;
using System.Linq;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MascotasListPage : ContentPage
    {
        MascotasListViewModel                   _vm;
        public MascotasListPage()
        {
            //We hide the nav bar.
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            _vm = new MascotasListViewModel();

            BindingContext = _vm;
        }

        private async void GradientButton_OnClicked(object sender, EventArgs e)
        {
            // Pushes only when no MascotaPage is already on the navigation or modal stack, so
            // repeated clicks open at most one.
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(MascotaPage)) &&
                !Navigation.ModalStack.Any(x => x.GetType() == typeof(MascotaPage)))
            {
                // The handler unsubscribes before anything else, so it runs once per push; it then
                // pops back and refreshes the list.
                MessagingCenter.Subscribe<MascotaViewModel>(this, "MascotaRegistrada", model =>
                {
                    MessagingCenter.Unsubscribe<MascotaViewModel>(this, "MascotaRegistrada");
                    Navigation.PopAsync();
                    _vm.Buscar();
                });

                await Navigation.PushAsync(new MascotaPage(null));
            }
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is RegistrosUser registroUser)
            {
                // The page is built before the stack check, so it is simply dropped when one is
                // already open.
                var mascota = new MascotaPage(registroUser.IdRegistro);

                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(MascotaPage)) &&
                    !Navigation.ModalStack.Any(x => x.GetType() == typeof(MascotaPage)))
                {
                    await Navigation.PushAsync(mascota);
                }
            }
        }
    }
}
