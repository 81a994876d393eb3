/*
 * Shows one incident through a VicioViewModel that is also the binding context, and passes the
 * user's actions to it. All constructors end in the one that takes a view model; the parameterless
 * one uses id 0. Tapping the image opens the photo, the close button opens a closing page and
 * reloads afterwards, and the proposal button asks the user to accept or reject the appointment. A
 * message panel collects a reply to administration. The handlers read their prompts from the
 * AppResources resource manager in the multilingual plugin's current culture.
 */
using DradeVo.App.Helpers;
using DradeVo.App.Services;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Common;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VicioOcultoPage : ContentPage
    {
        /// <summary>
        /// Set once by the constructor and used by every handler to reach the incident and its
        /// commands.
        /// </summary>
        VicioViewModel _vm;

        public VicioOcultoPage() : this(new VicioViewModel(0L))
        {
        }

        public VicioOcultoPage(long idIncidente) : this(new VicioViewModel(idIncidente))
        {
        }

        public VicioOcultoPage(VicioViewModel viewModel)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // The named elements, such as img, are only assigned inside InitializeComponent, so
            // the tap handler below must be attached after this call.
            InitializeComponent();
            _vm = viewModel;
            BindingContext = _vm;
            // The photo is read when the tap happens, not now, so the handler sees the incident's
            // current data after a reload.
            img.GestureRecognizers.Add(new TapGestureRecognizer(async (View view) =>
            {
                if (!string.IsNullOrWhiteSpace(_vm.Incidente.Foto))
                {
                    ImagenPage pagenew = new ImagenPage(_vm.Incidente.Foto);
                    // The page is pushed only if no ImagenPage sits on either the navigation stack
                    // or the modal stack, so repeated taps cannot stack copies.
                    if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(ImagenPage)))
                    {
                        if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(ImagenPage)))
                        {
                            await Navigation.PushAsync(pagenew);
                        }
                    }
                }
            }));
        }

        private async void StopButton_OnClicked(object sender, EventArgs e)
        {
        }

        private async void GradientButtonCerrar_OnClicked(object sender, EventArgs e)
        {
            CerrarVicioOcultoPage page = new CerrarVicioOcultoPage(_vm.Incidente);
            // The handler is attached before the push, pops the closing page, and reloads the
            // incident only when that page reports Completado.
            page.OnClose += async (send, ev) =>
            {
                await Navigation.PopAsync();
                if (page.Completado)
                {
                    await _vm.Buscar(_vm.Incidente.IdIncidente);
                }
            };
            await Navigation.PushAsync(page);
        }

        private async void GradientButton_OnClicked(object sender, EventArgs e)
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo CI = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // With a date and culture "es", the format is day-first with a 12-hour clock and AM/PM
            // designator; otherwise it is month-first with a 24-hour clock. Without a date, the
            // prompt ends in a space.
            string propuesta = resmgr.GetString("PropuestaCita", CI) + " " + (_vm.Incidente.FechaCita.HasValue ? 
                (CI.TwoLetterISOLanguageName == "es" ? _vm.Incidente.FechaCita.Value.ToString("dddd, dd MMMM yyyy hh:mm tt") : _vm.Incidente.FechaCita.Value.ToString("dddd, MMMM dd yyyy HH:mm")) :
                ""
            );

            string[] buttons = {
                resmgr.GetString("Aceptar", CI),
                resmgr.GetString("Rechazar", CI),
            };

            // The sheet returns the chosen button's text, so it is compared with the same resource
            // strings. Cancelling matches neither, and nothing happens.
            var action = await Application.Current.MainPage.DisplayActionSheet(propuesta, "CANCELAR", null,
                        buttons);


            if (action == resmgr.GetString("Aceptar", CI))
            {
                // A second Yes/No prompt is needed before the proposal is accepted or rejected.
                var answer = await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmar", CI), resmgr.GetString("ConfirmacionAceptarPropuesta", CI),
                    resmgr.GetString("Si", CI), resmgr.GetString("No", CI));
                if (answer)
                {
                    _vm.AceptarPropuesta();
                }
            }
            else if (action == resmgr.GetString("Rechazar", CI))
            { 
                var answer = await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmar", CI), resmgr.GetString("ConfirmacionRechazarPropuesta", CI),
                    resmgr.GetString("Si", CI), resmgr.GetString("No", CI));
                if (answer)
                {
                    _vm.RechazarPropuesta();
                }
            }
        }

        private void ContestarMensaje_OnClicked(object sender, EventArgs e)
        {
            CvMensaje.IsVisible = true;
        }

        private void GradientButtonSec_OnClicked(object sender, EventArgs e)
        {
            CvMensaje.IsVisible = false;
            // Clearing the text here means the panel opens empty the next time.
            MensajeEditor.Text = "";
        }

        private async void GuardarMensajeButton_OnClicked(object sender, EventArgs e)
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo CI = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // Text of only whitespace passes this check.
            if (string.IsNullOrEmpty(MensajeEditor.Text))
            {
                await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("DebeIngresarMensaje", CI), "Ok");
                return;
            }

            var answer = await Application.Current.MainPage.DisplayAlert(resmgr.GetString("ConfirmarMin", CI), resmgr.GetString("ConfirmarContestarAdministracion", CI),
                resmgr.GetString("Si", CI), resmgr.GetString("No", CI));
            if (answer)
            {
                // The panel is hidden before the reply is sent, and the editor text is kept.
                CvMensaje.IsVisible = false;
                _vm.ContestarAdministracion(MensajeEditor.Text);
            }
        }
    }
}
