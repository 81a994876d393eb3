/*
 * Shows a localized welcome line and the zone logo, plus two tappable tiles that open further
 * pages. Each tile reads its target page type from the view model and pushes a new instance only
 * when no page of that type is already on the navigation or modal stack. The greeting and logo are
 * set again in OnAppearing, so values from Settings and the current culture are reapplied whenever
 * the page shows.
 */
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoftRestaurantMainPage : ContentPage
    {
        /// <summary>
        /// Created once per page instance and used as the binding context, so both tap handlers
        /// read their target page types from it.
        /// </summary>
        SoftRestaurantMainViewModel _vm;
        public SoftRestaurantMainPage()
        {
            // Strings are looked up in the culture the multilingual plugin reports, not the thread
            // culture.
            var resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var cultura = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            // Must run before the named elements below are touched, since this call assigns them.
            InitializeComponent();

            _vm = new SoftRestaurantMainViewModel();
            this.BindingContext = _vm;
            // The greeting is the localized "Bienvenido" text, then a space, then the stored user
            // name.
            LabelNombre.Text = resourceManager.GetString("Bienvenido", cultura) + " " + Settings.NombreUser;
            ImagenLogo.Source = Settings.LogoZona;
            TapGestureRecognizer _tapLectorQrHandler = new TapGestureRecognizer(LectorQrTapped);
            TapGestureRecognizer _tapListaCuentasHandler = new TapGestureRecognizer(ListaCuentasTapped);
            GridLectorQr.GestureRecognizers.Add(_tapLectorQrHandler);
            GridListaCuentas.GestureRecognizers.Add(_tapListaCuentasHandler);
        }

        private async void ListaCuentasTapped(View arg1, object arg2)
        {
            var pantallaSoftRestaurant = _vm.ListaCuentas.PageType;
            if (pantallaSoftRestaurant != null)
            {
                // True only when no page of exactly this type is on either stack, so repeated taps
                // do not push duplicates. Subclasses of the type do not count as matches.
                var existe = Navigation.NavigationStack.All(x => x.GetType() != pantallaSoftRestaurant) && Navigation.ModalStack.All(x => x.GetType() != pantallaSoftRestaurant);
                if (existe)
                {
                    // The page type needs a public parameterless constructor.
                    var page = Activator.CreateInstance(pantallaSoftRestaurant) as Page;
                    await Navigation.PushAsync(page);
                }
            }
        }

        private async void LectorQrTapped(View obj)
        {
            var pantallaSoftRestaurant = _vm.LectorQr.PageType;
            if (pantallaSoftRestaurant != null)
            {
                var existe = Navigation.NavigationStack.All(x => x.GetType() != pantallaSoftRestaurant) && Navigation.ModalStack.All(x => x.GetType() != pantallaSoftRestaurant);
                if (existe)
                {
                    // Same duplicate check and creation as the accounts tile, but with the page
                    // type from the QR reader entry.
                    var page = Activator.CreateInstance(pantallaSoftRestaurant) as Page;
                    await Navigation.PushAsync(page);
                }
            }
        }


        protected override async void OnAppearing()
        {
            var resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var cultura = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            base.OnAppearing();
            LabelNombre.Text = resourceManager.GetString("Bienvenido", cultura) + " " + Settings.NombreUser;
            ImagenLogo.Source = Settings.LogoZona;
        }
    }
}
