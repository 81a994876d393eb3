/*
 * Code-behind for a Xamarin.Forms page that edits one person's record through a PersonalViewModel,
 * which it sets as its BindingContext. Image taps and buttons show a localized camera-or-gallery
 * action sheet and pass a slot number from 1 to 4 to the view model's TakePicture or PickPicture.
 * Taps on the document images instead push an ImagenPage with the matching Persona photo.
 * Accepting the responsibility letter is a round trip to CartaResponsivaPage over the
 * MessagingCenter message "CartaClose", guarded by the shared message flag; other handlers manage
 * the guest-pass panel, the end-date range and navigation with the record id.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using DradeVo.App.Views;
using DradeVo.App.Views.Common;
using GalaSoft.MvvmLight;
using DradeVo.App.Resources;
using System.Globalization;
using System.Resources;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Settings.Abstractions;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and read by every handler, so it has to exist before any
        /// gesture or event can fire.
        /// </summary>
        private PersonalViewModel _vm;
        /// <summary>
        /// True while Callback writes the letter result into SwitchAcepto, so the Toggled event
        /// raised by that write does not open the letter page a second time.
        /// </summary>
        bool message;
         [Obsolete]
        public PersonalPage(long? idRegistro = null)
        {
            // This gets the current assembly. Has to be of a class in the same PCL as resource file.
            var assm = typeof(TranslateExtension).GetTypeInfo().Assembly;

            // Creates the ResourceManager specifying the path to .resx file and the assembly where this is inserted.
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assm);
            // The same culture is used to build the sheet's button labels and to compare the
            // chosen text, so both sides always match.
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            message = false;
            NavigationPage.SetHasNavigationBar(this, false);
            // Must run before any named element such as avatar or ImgIne is used, because those
            // fields are assigned here.
            InitializeComponent();
            _vm = new PersonalViewModel(Navigation, idRegistro);
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
            // Avatar is photo slot 1; the sheet only appears while the view model reports
            // IsEnabled.
            avatar.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                if (_vm.IsEnabled)
                {
                    var photo = await DisplayActionSheet(resmgr.GetString("SeleccionarFoto", ci), 
                            resmgr.GetString("CancelarMin", ci), null, resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                    // DisplayActionSheet returns the label of the pressed button, so the choice is
                    // found by comparing against the same localized strings; cancelling or
                    // dismissing matches neither branch and nothing happens.
                    if (photo == resmgr.GetString("Cámara", ci))
                    {
                        _vm.TakePicture(1);
                    }
                    if (photo == resmgr.GetString("Galería", ci))
                    {
                        _vm.PickPicture(1);
                    }
                }
            }));

            var tap = new TapGestureRecognizer();
            tap.Tapped += async (s, e) =>
            {
                // Viewing a stored photo does not check IsEnabled, unlike replacing it.
                await Navigation.PushAsync(new ImagenPage(_vm.Persona.Foto2));
            };

            ImgIne.GestureRecognizers.Add(tap);

            var tapImagenTrasera = new TapGestureRecognizer();
            tapImagenTrasera.Tapped += async (s, e) =>
            {
                await Navigation.PushAsync(new ImagenPage(_vm.Persona.Foto4));
            };

            ImagenIdentificacionTrasera.GestureRecognizers.Add(tapImagenTrasera);

            var tapDomicilio = new TapGestureRecognizer();
            tapDomicilio.Tapped += async (s, e) =>
            {
                await Navigation.PushAsync(new ImagenPage(_vm.Persona.Foto3));
            };

            ImgDomicilio.GestureRecognizers.Add(tapDomicilio);

            var tapCarta = new TapGestureRecognizer(async view =>
            {
                // Subscribes before pushing the letter page so its result reaches Callback, which
                // removes the subscription after one delivery.
                MessagingCenter.Subscribe<CartaResponsivaPage, bool>(this, "CartaClose", Callback);
                Navigation.PushAsync(new CartaResponsivaPage());
            });

            var tapSwitch = new TapGestureRecognizer(async View =>
            {
                // Setting IsToggled raises the switch's Toggled event, so the new value is stored
                // through the same path as a direct toggle.
                SwitchRecibir.IsToggled = !SwitchRecibir.IsToggled;
            });
            StackCarta.GestureRecognizers.Add(tapCarta);
            StackNotificaciones.GestureRecognizers.Add(tapSwitch);
            // The tap gesture on the acceptance switch reuses tapCarta, so a tap there opens the
            // letter page instead of toggling the switch.
            SwitchAcepto.GestureRecognizers.Add(tapCarta);
            // Yesterday is the earliest start date that can be picked.
            DpFecha.MinimumDate = DateTime.Today.AddDays(-1);
        }

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case  nameof(_vm.IsEnabled):
                    break;
            }
            
        }
        
        /// <summary>
        /// Front of the identification document, photo slot 2; same flow as the avatar tap.
        /// </summary>
        private async void Identificacion_OnClicked(object sender, EventArgs e)
        {
            var assm = typeof(TranslateExtension).GetTypeInfo().Assembly;

            // Creates the ResourceManager specifying the path to .resx file and the assembly where this is inserted.
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assm);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            if (_vm.IsEnabled)
            {
               
                    var photo = await DisplayActionSheet(resmgr.GetString("SeleccionarFoto", ci), resmgr.GetString("CancelarMin", ci), null, resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                    if (photo == resmgr.GetString("Cámara", ci))
                    {
                        _vm.TakePicture(2);
                    }
                    if (photo == resmgr.GetString("Galería", ci))
                    {
                        _vm.PickPicture(2);
                    }
                }
            
        }
        /// <summary>
        /// Proof-of-address photo, slot 3.
        /// </summary>
        private async void BtnDomicilio_OnClicked(object sender, EventArgs e)
        {
            var assm = typeof(TranslateExtension).GetTypeInfo().Assembly;

            // Creates the ResourceManager specifying the path to .resx file and the assembly where this is inserted.
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assm);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            if (_vm.IsEnabled)
            {
               
                    var photo = await DisplayActionSheet(resmgr.GetString("SeleccionarFoto", ci), resmgr.GetString("CancelarMin", ci), null, resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                    if (photo == resmgr.GetString("Cámara", ci))
                    {
                        _vm.TakePicture(3);
                    }
                    if (photo == resmgr.GetString("Galería", ci))
                    {
                        _vm.PickPicture(3);
                    }
                }
            
        }

        /// <summary>
        /// A toggle made by the user (message false) subscribes and opens the letter page. A toggle
        /// caused by Callback is skipped. The flag is cleared in both cases.
        /// </summary>
        private void Switch_OnToggled(object sender, ToggledEventArgs e)
        {
            if (!message)
            {
                MessagingCenter.Subscribe<CartaResponsivaPage, bool>(this, "CartaClose", Callback);
                Navigation.PushAsync(new CartaResponsivaPage());
            }
            message = false;
        }
        /// <summary>
        /// Unsubscribes first, so each push of the letter page delivers its result once. It raises
        /// message before changing SwitchAcepto so Switch_OnToggled ignores that change. Example:
        /// the letter is accepted, so arg2 is true. The switch goes from off to on and Toggled
        /// fires. The handler sees message true, skips the page and resets the flag.
        /// </summary>
        private async void Callback(CartaResponsivaPage arg1, bool arg2)
        {
          
            MessagingCenter.Unsubscribe<CartaResponsivaPage, bool>(this, "CartaClose");
            message = true;
            SwitchAcepto.IsToggled = arg2;
            _vm.AceptoCarta = arg2;
            // Keeps the guard up for a short moment after the write before clearing it.
            await Task.Delay(100);
            message = false;
        }

        /// <summary>
        /// Back of the identification document, photo slot 4.
        /// </summary>
        private async void BtnIdentificacionTrasera_OnClicked(object sender, EventArgs e)
        {
            var assm = typeof(TranslateExtension).GetTypeInfo().Assembly;

            // Creates the ResourceManager specifying the path to .resx file and the assembly where this is inserted.
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assm);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            if (_vm.IsEnabled)
            {
               
                    var photo = await DisplayActionSheet(resmgr.GetString("SeleccionarFoto", ci), resmgr.GetString("CancelarMin", ci), null, resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                    if (photo ==   resmgr.GetString("Cámara", ci))
                    {
                        _vm.TakePicture(4);
                    }
                    if (photo ==   resmgr.GetString("Galería", ci))
                    {
                        _vm.PickPicture(4);
                    }
                }
            
        }

        /// <summary>
        /// Copies the switch state straight onto the person model.
        /// </summary>
        private void SwitchRecibir_OnToggled(object sender, ToggledEventArgs e)
        {
            _vm.Persona.NotificacionPersonal = e.Value;
        }

        /// <summary>
        /// Restricts the end-date picker to the range from the chosen start date to ten days after
        /// it.
        /// </summary>
        private void DpFecha_OnDateSelected(object sender, DateChangedEventArgs e)
        {
            if (sender is DatePicker picker)
            {

                var di = picker.Date;
                var df = di.AddDays(10);
                // The order of the two assignments keeps the minimum from exceeding the maximum at
                // any moment, which DatePicker rejects. Example: the range is the 1st to the 11th
                // and the 20th is picked. The maximum becomes the 30th first, then the minimum the
                // 20th; setting the minimum first would put it above the 11th.
                if (di < DpFechaFin.MinimumDate)
                {
                    DpFechaFin.MinimumDate = di;
                    DpFechaFin.MaximumDate = df;
                }
                else
                {
                    DpFechaFin.MaximumDate = df;
                    DpFechaFin.MinimumDate = di;
                }
                // When the configured guest-pass duration mode equals Configuracion.Indefinida,
                // the pass end date is set to the start date.
                if (Settings.IdModalidadDuracionPasesInvitado == (int) Configuracion.Indefinida)
                {
                    _vm.PaseInvitado.FechaFin = di;
                }
            }
        }

        private void CancelarPase_OnClicked(object sender, EventArgs e)
        {
            PaseInvitadoView.IsVisible = false;
        }

        private void BtnPaseInvitado_OnClicked(object sender, EventArgs e)
        {
            PaseInvitadoView.IsVisible = true;
        }

        /// <summary>
        /// Hides the panel, then runs the view model's pass command with a null parameter.
        /// </summary>
        private void GenerarPaseButton_OnClicked(object sender, EventArgs e)
        {
            PaseInvitadoView.IsVisible = false;
            _vm.GenerarPaseInvitado.Execute(null);
        }

        private async void BajaDefinitiva_OnClicked(object sender, EventArgs e)
        {
            // The deactivation and schedule pages all receive the current Persona's IdRegistro.
            await Navigation.PushAsync(new BajaDefinitivaPersonalPage(_vm.Persona.IdRegistro));
        }

        private async void BajaTemporal_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new BajaTemporalPersonalPage(_vm.Persona.IdRegistro));
        }
        
        private async void AddHorario_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ConfiguracionHorarioPage(_vm.Persona.IdRegistro));
        }
    }
}
