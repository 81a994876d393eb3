/*
 * Code-behind for a profile home page that binds a HomePerfilViewModel and reloads its screen and
 * zone lists each time the page appears. List taps become navigation, logout or account deletion.
 * Each page is created by reflection from the item's PageType, so those types need a public
 * parameterless constructor. Logout and a successful deletion both end with LogOutAsync followed
 * by raising CerrarSesion, leaving the reaction to subscribers. Tapping a zone card asks for
 * confirmation before switching the session to that zone.
 */
using System;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Models;
using Plugin.Multilingual;
using System.Resources;
using System.Reflection;
using System.Linq;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePerfilPage : ContentPage
    {
        /// <summary>
        /// Shared by the constructor, OnAppearing and the tap handlers; the zone handler reads its
        /// Zonas list.
        /// </summary>
        HomePerfilViewModel _vm;

        /// <summary>
        /// Raised only after LogOutAsync has finished, so subscribers see a session that has
        /// already ended.
        /// </summary>
        public event EventHandler CerrarSesion;

        public HomePerfilPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            _vm = new HomePerfilViewModel();
            BindingContext = _vm;

            // Values from Settings are shown straight away, before the view model has loaded
            // anything.
            User.Text = Settings.User;
            ImagenLogo.Source = Settings.LogoZona;
        }

        public async void OpenZonas()
        {
            await Navigation.PushAsync(new ZonasUsuarioPage());
        }

        public async Task OpenCambiarContrasena()
        {
            await Navigation.PushAsync(new ChangePasswordPage());
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Screens load before zones, and both loads run again on every appearance, including a
            // return from a pushed page.
            await _vm.BuscarPantallas();
            await _vm.BuscarZonas();
            // Set again after the loads finish, so the logo matches Settings.LogoZona as it stands
            // at that point.
            ImagenLogo.Source = Settings.LogoZona;
        }

        private async void SampleListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ResourceManager resmgr;
            // Localised strings come from the assembly that holds TranslateExtension and are
            // looked up in the current multilingual culture.
            resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            // Reads the list's SelectedItem instead of the event args; an item that is not a
            // Sample leaves the handler doing nothing.
            var item = sampleListView.SelectedItem as Sample;

            if (item != null)
            {
                if (item.PageType == typeof(CerrarSesionPage))
                {
                    if (await DisplayAlert(resmgr.GetString("CerrarSesiónMin", ci), resmgr.GetString("EstásSeguroQueDeseasCerrarSesión", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                    {
                        LoginModel loginModel = new LoginModel();
                        await loginModel.LogOutAsync();
                        OnCerrarSesion();
                    }
                }
                else
                {
                    // A type that is not a Page yields null here.
                    var page = Activator.CreateInstance(item.PageType) as Page;
                    await Navigation.PushAsync(page);
                    // Clearing the selection lets the same item be chosen again; the selection
                    // event this triggers reads null and exits.
                    sampleListView.SelectedItem = null;
                }
            }
        }

        protected virtual void OnCerrarSesion()
        {
            EventHandler handler = CerrarSesion;
            // Copying the delegate to a local keeps it from becoming null between the check and
            // the call if a handler unsubscribes.
            handler?.Invoke(this, EventArgs.Empty);
        }

        private async void SampleListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ResourceManager resmgr;
            resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            // Same flow as the selection handler, but items are cast to PantallasPrincipales and
            // there is an extra account-deletion branch.
            var item = sampleListView.SelectedItem as PantallasPrincipales;

            if (item != null)
            {
                if (item.PageType == typeof(CerrarSesionPage))
                {
                    if (await DisplayAlert(resmgr.GetString("CerrarSesiónMin", ci), resmgr.GetString("EstásSeguroQueDeseasCerrarSesión", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                    {
                        LoginModel loginModel = new LoginModel();
                        await loginModel.LogOutAsync();
                        OnCerrarSesion();
                    }
                }
                else if (item.PageType == typeof(EliminarCuentaPage))
                {
                    if (await DisplayAlert("Eliminar Cuenta", "¿Está seguro que desea eliminar la cuenta? ¡Todos los datos serán eliminados y no se podrá ingresar de nuevo!", resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                    {
                        var eliminarCuentaModel = new EliminarCuentaModel();
                        // If the deletion fails, the error is shown and the session stays open;
                        // only success logs out.
                        RootObject<bool> respuesta = await eliminarCuentaModel.PostAsync();
                        if (respuesta.Error)
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), respuesta.ErrorDescription, "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), "La cuenta se eliminó correctamente.", "OK");
                            LoginModel loginModel = new LoginModel();
                            await loginModel.LogOutAsync();
                            OnCerrarSesion();
                        }
                    }
                }
                else
                {
                    var page = Activator.CreateInstance(item.PageType) as Page;
                    await Navigation.PushAsync(page);
                    sampleListView.SelectedItem = null;
                }
            }
        }

        private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            Xamarin.Forms.PancakeView.PancakeView pancakeView = sender as Xamarin.Forms.PancakeView.PancakeView;

            if (pancakeView != null)
            {
                // ClassId must hold the zone id as an integer text, because Int32.Parse throws on
                // anything else.
                int idZona = Int32.Parse(pancakeView.ClassId);
                var zona = _vm.Zonas.FirstOrDefault(x => x.IdZona == idZona);

                // A prompt appears only when another zone is already selected. For example, with
                // zone 1 selected and zone 2 not, tapping 2 asks, while tapping 1 does nothing.
                if (zona != null && _vm.Zonas.Any(x => x.Seleccionado == true && x.IdZona != idZona))
                {
                    ResourceManager resmgr;
                    resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = CrossMultilingual.Current.CurrentCultureInfo;

                    if (await DisplayAlert(resmgr.GetString("CambiarResidencial", ci), resmgr.GetString("ConfirmacionCambiarZona", ci) + " " + zona.Nombre + "?", resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
                    {
                        // Not awaited, so the handler returns before the session change completes.
                        _vm.LoginCambioSesion(zona.IdZona);
                    }
                }
            }
        }
    }
}
