/*
 * A menu page whose tappable grids each open another page. The constructor builds a MasViewModel
 * as binding context and fills the user name and logo from Settings. It then wires each grid's tap
 * to Navigate, passing a page type taken from the view model. Navigate creates that page by
 * reflection and pushes it onto the navigation stack. OnAppearing runs the view model's Buscar and
 * reloads the logo.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using System.Linq;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasPage : ContentPage
    {
        MasViewModel _vm;

        public MasPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new MasViewModel();
            BindingContext = _vm;

            User.Text = Settings.User;
            ImagenLogo.Source = Settings.LogoZona;

            #region eventos
            // Navigate is async void and is not awaited, so each tap handler returns before the
            // push finishes.
            GridDirectorioServicios.GestureRecognizers.Add(new TapGestureRecognizer(async (obj) =>
            {
                Navigate(_vm.DirectorioServicios.PageType);
            }));
            GridTelefonosEmergencia.GestureRecognizers.Add(new TapGestureRecognizer(async (obj) =>
            {
                Navigate(_vm.TelefonosEmergencia.PageType);
            }));
            GridDocumentos.GestureRecognizers.Add(new TapGestureRecognizer(async (obj) =>
            {
                Navigate(_vm.Documentos.PageType);
            }));
            GridReglamentoSeguridad.GestureRecognizers.Add(new TapGestureRecognizer(async (obj) =>
            {
                Navigate(_vm.ReglamentoSeguridad.PageType);
            }));
            GridAvisoPrivacidad.GestureRecognizers.Add(new TapGestureRecognizer(async (obj) =>
            {
                Navigate(_vm.AvisoPrivacidad.PageType);
            }));
            GridAcercade.GestureRecognizers.Add(new TapGestureRecognizer(async (obj) =>
            {
                Navigate(_vm.AcercaDe.PageType);
            }));

            GridBuscadorVisitas.GestureRecognizers.Add(new TapGestureRecognizer(async (obj) =>
            {
                Navigate(_vm.BuscadorVisitas.PageType);
            }));

            #endregion

        }

        private async void Navigate(System.Type pantalla)
        {
            // A null type opens nothing. A page type already on the navigation or modal stack is
            // not pushed again, so repeat taps on the same grid are ignored.
            if (pantalla != null)
                if (Navigation.NavigationStack.All(x => { return x.GetType() != pantalla; }) && Navigation.ModalStack.All(x => { return x.GetType() != pantalla; }))
                {
                    // The type needs a public parameterless constructor.
                    var ventana = System.Activator.CreateInstance(pantalla) as Page;

                    await Navigation.PushAsync(ventana);
                }

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            _vm.Buscar();
            // The logo is read again on each appearance, so a changed Settings.LogoZona shows when
            // the user returns here.
            ImagenLogo.Source = Settings.LogoZona;
        }
    }
}
