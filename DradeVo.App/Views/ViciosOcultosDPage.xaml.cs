/*
 * Lists hidden defects through a ViciosViewModel and reloads them when a "GuardadoIncidente"
 * message from NuevoVicioViewModel reports a successful save. Tapping a row opens its detail page,
 * and the button opens a creation page. Each navigation pushes only if no page of that type is
 * already on the navigation or modal stack, so repeated taps open one page.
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
    public partial class ViciosOcultosDPage : ContentPage
    {
        ViciosViewModel _vm;
        
        public ViciosOcultosDPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            
            _vm = new ViciosViewModel();
            BindingContext = _vm;

            // The payload bool says whether the save worked, and Callback acts on it.
            MessagingCenter.Subscribe<NuevoVicioViewModel, bool>(this, "GuardadoIncidente", Callback);
            
        }
            
        /// <summary>
        /// Only a true result triggers Buscar, so a failed save leaves the list as it is.
        /// </summary>
        void Callback(NuevoVicioViewModel arg1, bool arg2)
        {
            if (arg2)
            {
                _vm.Buscar();
            }
        }
        
        private async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The page is built before the guard, from the selected row's IdIncidente.
            var vicioPage = new VicioOcultoPage(new VicioViewModel(((IncidenteVicioOculto)((ListView)sender).SelectedItem).IdIncidente));
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(VicioOcultoPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(VicioOcultoPage)))
                {
                    await Navigation.PushAsync(vicioPage);
                }
            }
        }

        private async void RoundedButton_OnClicked(object sender, EventArgs e)
        {
            // When IdTipo is 28, NuevoIncidenteSeguridadPage opens; any other value opens
            // NuevoVicioOcultoPage.
            if (Settings.IdTipo == 28)
            {
                var nuevoVicioPage = new NuevoIncidenteSeguridadPage();
                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(NuevoIncidenteSeguridadPage)))
                {
                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(NuevoIncidenteSeguridadPage)))
                    {
                        await Navigation.PushAsync(nuevoVicioPage);
                    }
                }
            }
            else
            {
                var nuevoVicioPage = new NuevoVicioOcultoPage();
                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(NuevoVicioOcultoPage)))
                {
                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(NuevoVicioOcultoPage)))
                    {
                        await Navigation.PushAsync(nuevoVicioPage);
                    }
                }
            }
            
        }
    }
}
