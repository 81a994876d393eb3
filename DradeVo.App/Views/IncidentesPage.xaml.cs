/*
 * Code-behind for a page whose list and rating panel bind to an IncidentesViewModel, with the
 * navigation bar hidden. The list is refreshed through Buscar whenever either new-incident view
 * model sends a "GuardadoIncidente" message carrying true. Tapping an item opens a detail page for
 * its IdIncidente, and the add button opens one of two creation pages depending on
 * Settings.IdTipo. Every push first checks both stacks so that page type is not opened twice.
 */
using System;
using System.Linq;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentesPage : ContentPage
    {
        private IncidentesViewModel _vm;

        public IncidentesPage()
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new IncidentesViewModel();
            BindingContext = _vm;


            // Each subscription is keyed by its sender type, so both view models can use the same
            // message name and still reach this page; a false payload leaves the list unchanged.
            MessagingCenter.Subscribe<NuevoIncidenteViewModel, bool>(this, "GuardadoIncidente", 
                (arg1, arg2) =>
                {
                    if (arg2)
                    {
                        _vm.Buscar();
                    }
                });

            MessagingCenter.Subscribe<NuevoIncidenteSeguridadViewModel, bool>(this, "GuardadoIncidente",
                (arg1, arg2) =>
                {
                    if (arg2)
                    {
                        _vm.Buscar();
                    }
                });
        }

        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {

            // Uses the ListView's SelectedItem rather than the event's item, and the cast requires
            // that item to be an Incidentes.
            var id = ((Incidentes)((Xamarin.Forms.ListView)sender).SelectedItem).IdIncidente;

            var page = new IncidentePage(new IncidenteViewModel(id));

            // Repeated taps would otherwise stack several detail pages; the push happens only when
            // no IncidentePage is in the navigation or modal stack.
            if(!Navigation.NavigationStack.Any(x => x.GetType() == typeof(IncidentePage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(IncidentePage)))
                {
                    await Navigation.PushAsync(page);
                }
            }
        }

        private async void RoundedButton_OnClicked(object sender, EventArgs e)
        {

            // When IdTipo is 28 the security variant of the creation page opens; any other value
            // opens the general one.
            if (Settings.IdTipo == 28)
            {
                var page = new NuevoIncidenteSeguridadPage();
                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(NuevoIncidenteSeguridadPage)))
                {
                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(NuevoIncidenteSeguridadPage)))
                    {
                        await Navigation.PushAsync(page);
                    }
                }
            }
            else
            {
                var page = new NuevoIncidentePage();

                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(NuevoIncidentePage)))
                {
                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(NuevoIncidentePage)))
                    {
                        await Navigation.PushAsync(page);
                    }
                }
            }
            }

        private void CancelarButton_OnClicked(object sender, EventArgs e)
        {
            // Only hides the rating panel; nothing is saved.
            _vm.CalificarVisible = false;
        }

        private void GuardarButton_OnClicked(object sender, EventArgs e)
        {
            _vm.GuardarCalificacion();
        }
    }
}
