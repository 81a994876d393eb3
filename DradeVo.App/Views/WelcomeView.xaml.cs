using System;
using System.ComponentModel;
using System.Linq;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    /// <summary>
    /// Login page. When the view model closes it, the app goes on to RootPage after a login, or
    /// to SignUpPage when the user chose to register (Registrado cleared). Both come back here:
    /// RootPage on sign-out, SignUpPage once the registration is sent or "log in" is tapped.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomeView : ContentPage
    {
        private LoginViewModel _vm;
        private bool _closed;

        public WelcomeView()
        {
            InitializeComponent();
            // The view model logs in with the saved credentials as it is built, and its alerts go to
            // App.MainPage: build it once this page is the main page.
            Device.BeginInvokeOnMainThread(() =>
            {
                _vm = new LoginViewModel();
                _vm.PropertyChanged += VmOnPropertyChanged;
                BindingContext = _vm;
                if (_vm.Close)
                    Continuar();
            });
        }

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_vm.Close) && _vm.Close)
                Device.BeginInvokeOnMainThread(Continuar);
        }

        private void Continuar()
        {
            if (_closed)
                return;
            _closed = true;
            _vm.PropertyChanged -= VmOnPropertyChanged;

            if (Settings.Registrado)
            {
                var rootPage = new RootPage();
                rootPage.CerrarSesion += (s, e) =>
                {
                    // A signed-out user types the credentials again instead of being logged back in.
                    Settings.Confirmado = false;
                    Application.Current.MainPage = new WelcomeView();
                };
                Application.Current.MainPage = rootPage;
            }
            else
            {
                var signUpPage = new SignUpPage();
                signUpPage.RegistroCompletado += (s, e) => VolverAlLogin(signUpPage);
                signUpPage.RegistroCompletadoNip += (s, e) => VolverAlLogin(signUpPage);
                MessagingCenter.Subscribe<SignUpPage>(this, "LogIn", page => VolverAlLogin(page));
                Application.Current.MainPage = signUpPage;
            }
        }

        private void VolverAlLogin(SignUpPage signUpPage)
        {
            MessagingCenter.Unsubscribe<SignUpPage>(this, "LogIn");
            if (Application.Current.MainPage == signUpPage)
                Application.Current.MainPage = new WelcomeView();
        }

        private async void RecuperarContrasena_OnTapped(object sender, EventArgs e)
        {
            if (!Navigation.ModalStack.Any(x => x is NavigationPage np && np.CurrentPage is RecoverPasswordPage))
                await Navigation.PushModalAsync(NavigationPageHelper.Create(new RecoverPasswordPage()));
        }
    }
}
