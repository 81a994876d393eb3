/*
 * Master-detail shell that starts with a placeholder master and an InicioPage detail. Each time it
 * appears it re-authenticates with the credentials stored in Settings. On failure it clears the
 * session settings and raises CerrarSesion. On success it builds the menu and a TabPage detail on
 * the main thread. A "CambioSesion" message from App rebuilds them the same way, and logout
 * requests from the menu or tab page are forwarded through CerrarSesion.
 */
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Views;
using DradeVo.App.Views.Navigation;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App
{
    public partial class RootPage : MasterDetailPage
    {
        public event EventHandler CerrarSesion;
        /// <summary>
        /// Passes false; the constructor body never reads sayWelcome.
        /// </summary>
        public RootPage() : this(false) { }

        public RootPage(bool sayWelcome)
        {
            InitializeComponent();

            Master = new ContentPage() { Title = "DradeVo" };
            Detail = NavigationPageHelper.Create(new InicioPage());
            // Swiping cannot open the master.
            IsGestureEnabled = false;

            // The subscription is tied to this instance and removed in OnCerrarSesion, so after
            // logout these messages no longer rebuild this page.
            MessagingCenter.Subscribe<App>(this, "CambioSesion", async (sender) =>
            {
                await NavigationService.BeginInvokeOnMainThreadAsync(InitializeMasterDetail);
            });
        }

        public async void OnSettingsTapped(object sender, EventArgs e)
        {
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            LoginModel loginModel = new LoginModel();
            // Runs on every appearance, so each successful check builds a fresh menu and detail.
            ResponseErroroModel response = await loginModel.AutenticarUsuarioAsync(Settings.User, Settings.Password, Settings.IdZona);
            if (response.Error)
            {
                await loginModel.LogOutAsync();
                // Session flags are reset before the event fires, so listeners see the signed-out
                // values.
                Settings.Token = string.Empty;
                Settings.Confirmado = false;
                Settings.Registrado = true;
                Settings.Online = false;
                OnCerrarSesion();
            }
            else
            {
                await NavigationService.BeginInvokeOnMainThreadAsync(InitializeMasterDetail);
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        void LaunchSampleInDetail(Page page, bool animated)
        {
            // A CustomNavBarPage is not shown; an empty ContentPage inside a navigation page
            // replaces the detail.
            if(page is CustomNavBarPage)
            {
                NavigationPage navigationPage = NavigationPageHelper.Create(new ContentPage());
                Detail = navigationPage;
            }else
            {
                Detail = NavigationPageHelper.Create(page);
            }
           // Closes the master after each launch.
           IsPresented = false;
        }
        void InitializeMasterDetail()
        {
            // LaunchSampleInDetail is passed as the callback the NavigationService gets for menu
            // entries.
            var mainMenu = new MainMenuPage(new NavigationService(Navigation, LaunchSampleInDetail));
            mainMenu.CerrarSesion += Master_CerrarSesion;
            Master = mainMenu;
            var tabPage = new TabPage();
            // The menu and tab page both route logout to the same handler; each rebuild attaches
            // it to new instances.
            tabPage.CerrarSesion += Master_CerrarSesion;
            Detail = NavigationPageHelper.Create(tabPage);
        }

        private void Master_CerrarSesion(object sender, EventArgs e)
        {
            OnCerrarSesion();
        }

        protected virtual void OnCerrarSesion()
        {
            // Unsubscribes before raising the event, so no rebuild can follow a logout.
            MessagingCenter.Unsubscribe<App>(this, "CambioSesion");
            CerrarSesion?.Invoke(this, EventArgs.Empty);
        }
    }
}
