/*
 * Lists events through an EventosViewModel bound to the page, and opens detail or creation pages
 * from it. When NuevoEventoViewModel sends "GuardadoEvento" with true, the page reruns Buscar on
 * its view model to refresh the list. Each navigation handler pushes its page only if no page of
 * that type is already open.
 */
using DradeVo.App.ViewModel;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventosPage : ContentPage
    {
        private readonly EventosViewModel _vm;
        public EventosPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            this._vm = new EventosViewModel();
            this.BindingContext = _vm;
            MessagingCenter.Subscribe<NuevoEventoViewModel, bool>(this, "GuardadoEvento", Callback);
        }

        private void Callback(NuevoEventoViewModel nuevoEventoViewModel, bool b)
        {
            // A false flag leaves the current list untouched.
            if(b)
            {
                _vm.Buscar();
            }
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selectedItem = ((ListView)sender).SelectedItem;
            // The selected item is cast to Entities.Evento, and its IdEvento is handed to the new
            // EventoViewModel.
            var nuevaPanctalla = new EventoPage(new EventoViewModel(((Entities.Evento)selectedItem).IdEvento));

            // Checking both the navigation and modal stacks means repeated taps open at most one
            // EventoPage.
            if (Navigation.NavigationStack.Any(x => x.GetType() == typeof(EventoPage)) == false)
            {
                if (Navigation.ModalStack.Any(x => x.GetType() == typeof(EventoPage)) == false)
                {
                    await Navigation.PushAsync(nuevaPanctalla);
                }
            }
        }

        private async void NuevoEvento_OnClicked(object sender, EventArgs e)
        {
            var nuevaPantalla = new NuevoEventoPage(0,0);
            if (Navigation.NavigationStack.Any(x => x.GetType() == typeof(NuevoEventoPage)) == false)
            {
                if (Navigation.ModalStack.Any(x => x.GetType() == typeof(NuevoEventoPage)) == false)
                {
                    await Navigation.PushAsync(nuevaPantalla);
                }
            }
        }
    }
}
