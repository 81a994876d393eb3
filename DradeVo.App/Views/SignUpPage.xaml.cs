/*
 * Runs the sign-up screen: it builds its view model, binds to it and, on construction, points the
 * shared settings at one fixed set of endpoints and the emergency number. It turns the view
 * model's Close and CloseNip notifications into two public events. A tap sends a "LogIn" message,
 * and a localized action sheet sends the choice to camera or gallery capture.
 */
using System;
using System.Reflection;
using System.Text;
using DradeVo.App.Helpers;
using DradeVo.App.Resources;
using DradeVo.App.ViewModel;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUpPage : ContentPage
    {
        private SignUpViewModel viewModel;

        public event EventHandler RegistroCompletado;
        public event EventHandler RegistroCompletadoNip;

        public SignUpPage()
        {
            InitializeComponent();
            viewModel = new SignUpViewModel();
            // Subscribing here means every later Close or CloseNip notification from the view
            // model reaches this page.
            viewModel.PropertyChanged += ViewModelOnPropertyChanged;
            BindingContext = viewModel;
            
            // These settings are shared, so building this page overwrites any endpoints set
            // before.
            Settings.ApiUri = Settings.VellaroApiUri;
            Settings.SignalrUri = Settings.VellaroSignalrUri;
            Settings.TokenUri = Settings.VellaroTokenUri;
            Settings.TelefonoEmergencia = "911";
        }

        private void ViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the property name is checked, not its new value, so any notification for Close
            // raises the event.
            if(e.PropertyName == nameof(viewModel.Close))
            {
                OnRegistroCompletado();
            }
            if(e.PropertyName == nameof(viewModel.CloseNip))
            {
                OnRegistroCompletadoNip();
            }
        }

        protected virtual void OnRegistroCompletado()
        {
            // With no subscribers the null-conditional call does nothing.
            RegistroCompletado?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnRegistroCompletadoNip()
        {
            RegistroCompletadoNip?.Invoke(this, EventArgs.Empty);
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "LogIn");
        }

        private void GradientButton_OnClicked(object sender, EventArgs e)
        {
            viewModel.IsVisibleNip = false;
        }

        private async void TakePictureButton_OnClicked(object sender, EventArgs e)
        {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            // Passing null for the destructive button leaves it out.
            string answer = await DisplayActionSheet(resmgr.GetString("SeleccionarFoto", ci), resmgr.GetString("CancelarMin", ci), null, resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));

            // The answer is compared with the same localized strings, so cancel or dismissal
            // matches neither branch and nothing happens.
            if(answer == resmgr.GetString("Cámara", ci))
            {
                viewModel.TakePicture();
            }
            if(answer == resmgr.GetString("Galería", ci))
            {
                viewModel.PickPicture();
            }
        }
    }
}
