/*
 * Shows a list bound to a ReservacionesViewModel that reruns its search each time the page
 * appears. Tapping an item opens an EventoPage for that Evento's IdEvento. The new-event button
 * opens a NuevoEventoPage. Either page is pushed only when no page of the same type is already on
 * the navigation or modal stack, so repeated taps do not stack duplicates.
 */
using DradeVo.App.ViewModel;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReservacionesListPage : ContentPage
    {
        #region Fields

        /// <summary>
        /// Kept so OnAppearing can reach the same instance that serves as the BindingContext.
        /// </summary>
        private ReservacionesViewModel _vm;


        #endregion

        #region Constructors

        public ReservacionesListPage()
        {

            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            _vm = new ReservacionesViewModel();
            BindingContext = _vm;
            MessagingCenter.Subscribe<NuevoEventoViewModel, bool>(this, "GuardadoEvento", Callback);
        }

        private void Callback(NuevoEventoViewModel nuevoEventoViewModel, bool b)
        {
            
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The selected item is cast to Evento, and the page is built before the duplicate
            // check.
            var eventoPage = new EventoPage(new EventoViewModel(((DradeVo.App.Entities.Evento)((ListView)sender).SelectedItem).IdEvento));
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(EventoPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(EventoPage)))
                {
                   await Navigation.PushAsync(eventoPage);
                }
            }
        }

        private async void NuevoEvento_OnClicked(object sender, EventArgs e)
        {
            var nuevoEventoPage = new NuevoEventoPage(0, 0);
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(NuevoEventoPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(NuevoEventoPage)))
                {
                    await Navigation.PushAsync(nuevoEventoPage);
                }
            }
        }

        #endregion
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This also runs when pushed pages are popped, so the list is searched again after
            // returning.
            _vm.Buscar();
        }
    }
}
