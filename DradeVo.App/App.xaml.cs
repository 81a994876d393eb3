/*
 * Starts the app, restores the language and session-dependent pages, and reacts to lifecycle and
 * push-notification events using the member state kept in Settings. Nearly every path branches on
 * Settings.IdSocio. A nonzero value means a member is signed in, which enables QR-reading sync,
 * RootPage on resume, status reports through HomeModel and push-token registration. The LogOut
 * command works in reverse: it writes reset values into those same settings and returns the user
 * to WelcomeView. The push handlers are attached in OnStart and then run whenever the plugin
 * raises its receive, token-refresh or open events.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Resources;
using DradeVo.App.Views;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using InTheHand.Forms;
using Plugin.DeviceInfo;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using Plugin.Multilingual;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App
{
    public partial class App : Application
    {
        public ICommand LogOut { get; set; }

        public App()
        {
            // InitializeComponent loads the resources declared in App.xaml first; OnResume later
            // replaces App.Current.Resources with a language dictionary.
            InitializeComponent();

            // Resets the session settings one key at a time, then leaves the navigation stack:
            // PopToRootAsync runs on the current MainPage before that page is replaced by a new
            // WelcomeView. Settings not assigned here, such as HasSendToken, HasEmailValidado,
            // TextoMorosidadSaldo, Marca or IdPersonaGC, keep their stored values after logout.
            LogOut = new RelayCommand(async () =>
            {
                Settings.IdSocio = 0;
                Settings.Nombre = "";
                Settings.NumeroConfirmacion = "";
                Settings.DigitoVerificador = "";
                Settings.Email = "";
                Settings.Telefono = "";
                Settings.TelefonoEmergencia = "";
                Settings.Usuario = "";
                Settings.IdSocioFamiliar = 0;
                Settings.PrimerNombre = "";
                Settings.ApellidoPaterno = "";
                Settings.ApellidoMaterno = "";
                Settings.Account = "";
                Settings.NombreClub = "";
                Settings.IdClub = 0;
                Settings.TelefonoEmergenciaClub = "";
                Settings.ImagenByteArray = "";
                Settings.IdClubMembresia = 0;
                Settings.MemberNumber = 0;
                Settings.ImageUrl = null;
                Settings.MaxtitularActivos = 0;
                Settings.CredencialWllet = "";
                Settings.HasQRWallet = false;
                Settings.HasRenovar = false;
                Settings.QRWalletTByteArray = "";
                Settings.HasQRWalletT = false;
                Settings.HasQRWalletTVellaro = false;
                Settings.DoubleInstalacion = null;
                Settings.TriangleInstalacion = null;
                // IdZona is reset to 2, the same value its getter returns when nothing is stored,
                // rather than to 0.
                Settings.IdZona = 2;
                Settings.HasNotificaciones = false;
                Settings.HasLikeAnuncios = false;
                Settings.HasLikeVideos = false;
                Settings.HasCallsLog = false;
                Settings.ImagenWllet = null;
                Settings.ImagenWlletVellaro = null;
                Settings.IdSocioVellaro = 0;
                Settings.HasWeatherFrecuent = false;
                Settings.LanguageId = null;
                Settings.IdLenguaje = null;
                Settings.HasCrossSale = null;

                // Storing 0 means later reads of IdMarca return 0 instead of falling back to
                // Constants.ApiConstants.MarcaId, because a stored value wins over the getter's
                // default.
                Settings.IdMarca = 0;
                Settings.VellaroServicios = 0;
                Settings.Password = "";
                Settings.TelefonoEmergenciaMarca = "";
                Settings.CorreoMarca = "";
                // Popping first clears the pages pushed on the current stack; the new WelcomeView
                // then becomes the root.
                await App.Current.MainPage.Navigation.PopToRootAsync();
                Application.Current.MainPage = new WelcomeView();
            });

            // Whatever IdSocio and IdMarca hold, the first page is a WelcomeView; OnResume is
            // where a signed-in member is moved to RootPage.
            if (Settings.IdSocio != 0)
            {
                if (Settings.IdMarca == 0)
                {
                    MainPage = new WelcomeView();
                }
                else
                {
                    MainPage = new WelcomeView();
                }
            }
            else
            {
                MainPage = new WelcomeView();
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            Push.PushNotification.Current.OnReceived += OnPushReceived;
            Push.PushNotification.Current.OnTokenRefresh += OnPushTokenRefresh;
            Push.PushNotification.Current.OnOpened += OnPushOpened;

            // Only a signed-in member triggers the QR-reading sync and the "CuponesAxis2" policy
            // lookup at start.
            if (Settings.IdSocio != 0)
            {
                Helpers.OfflineHelpers offline = new OfflineHelpers();
                offline.SincronizarLecturasQr();
                offline.ObtenerPolizaByName("CuponesAxis2");

            }
            
        }

        /// <summary>
        /// On sleep only the QR-reading sync runs, and only for a signed-in member; the policy
        /// lookup happens on start and resume.
        /// </summary>
        protected override void OnSleep()
        {
            // Handle when your app sleeps
            if (Settings.IdSocio != 0)
            {
                Helpers.OfflineHelpers offline = new OfflineHelpers();
                offline.SincronizarLecturasQr();
            }
            
        }

        /// <summary>
        /// The override returns void, so async void is the only way to await inside it; the whole
        /// body sits in a try, so an exception from any step, including the network calls, ends the
        /// method here instead of escaping the lifecycle callback.
        /// </summary>
        protected override async void OnResume()
        {
            try
            {
                // A signed-in member gets a new RootPage on every resume, replacing whatever page
                // was showing; a signed-out user keeps the current page.
                if (Settings.IdSocio != 0)
                {
                    if (Settings.IdMarca == 0)
                    {
                        MainPage = new RootPage();
                    }
                    else
                    {
                        MainPage = new RootPage();
                    }
                }
                

                // The language is chosen again from the device culture on each resume: "es" maps
                // to LanguageId "1" with es-MX, "en" to "2" with en-US, and any other code, e.g.
                // "fr", takes the Spanish branch.
                switch (CrossMultilingual.Current.DeviceCultureInfo.TwoLetterISOLanguageName)
                {
                    case "es":

                        Settings.LanguageId = "1";
                        // Assigning a new ResourceDictionary replaces App.Current.Resources as a
                        // whole, so only the entries of the chosen language dictionary remain.
                        App.Current.Resources = new ResourceDictionary() { new AppResourcesEs() };
                        CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("es-MX");

                        break;
                    case "en":

                        Settings.LanguageId = "2";
                        App.Current.Resources = new ResourceDictionary() { new AppResourcesEn() };
                        CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("en-US");

                        break;
                    default:
                        Settings.LanguageId = "1";
                        App.Current.Resources = new ResourceDictionary() { new AppResourcesEs() };
                        CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("es-MX");
                        break;
                }

                // Unlike OnStart, this sync is gated on internet access rather than on a signed-in
                // member.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    Helpers.OfflineHelpers offline = new OfflineHelpers();
                    offline.SincronizarLecturasQr();
                    offline.ObtenerPolizaByName("CuponesAxis2");
                }

                Version version = AppInfo.Version;

                // Bluetooth LE support is reported as HasBT together with the app version and the
                // platform.
                bool resul = await InTheHand.Forms.FeatureSupport.IsSupportedAsync(BluetoothLEService.LEService);
                // Any platform other than Android is reported as "iOS".
                var type = Device.RuntimePlatform == Device.Android ? "Android" : "iOS";
                // Example: PrimerNombre "X", ApellidoPaterno "Y", ApellidoMaterno empty, IdSocio
                // 15 and IdSocioVellaro 0 give "X Y  Idm: 15-"; an empty part becomes empty text,
                // but the spaces around it remain.
                var nombreUsuario = (!string.IsNullOrEmpty(Settings.PrimerNombre) ? Settings.PrimerNombre : "") + " " + (!string.IsNullOrEmpty(Settings.ApellidoPaterno) ? Settings.ApellidoPaterno : "") + " " + (!string.IsNullOrEmpty(Settings.ApellidoMaterno) ? Settings.ApellidoMaterno : "") + " Idm: " + (Settings.IdSocio != 0 ? Settings.IdSocio.ToString() : "") + "-" + (Settings.IdSocioVellaro != 0 ? Settings.IdSocioVellaro.ToString() : "");

                // The two reports are independent: a member with both IdSocio and IdSocioVellaro
                // set triggers two UpdateIsAppMovilValidate calls, the second passing true as its
                // last argument.
                if (Settings.IdSocio > 0)
                {
                    HomeModel model = new HomeModel();
                    await model.UpdateIsAppMovilValidate(new UpdateIsAppMovilVMResidente()
                    {
                        AreLabelNotificationsFalse = false,
                        IdPersona = Settings.IdSocio,
                        Activo = true,
                        TipoApp = type,
                        Version = version.ToString(),
                        MobileEqipmentName = nombreUsuario,
                        HasBT = resul,
                    }, false);
                }
                if (Settings.IdSocioVellaro != 0)
                {
                    HomeModel model = new HomeModel();
                    await model.UpdateIsAppMovilValidate(new UpdateIsAppMovilVMResidente()
                    {
                        AreLabelNotificationsFalse = false,
                        IdPersona = Settings.IdSocioVellaro,
                        Activo = true,
                        TipoApp = type,
                        Version = version.ToString(),
                        MobileEqipmentName = nombreUsuario,
                        HasBT = resul,
                    }, true);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Builds a plain-text summary of the notification and shows it in an alert on the current
        /// page. Example: Title "A", no message and Data {k: v} give "Push notification
        /// received:\n\tTitle: A\n\tData:\n\t\tKey: k Value: v".
        /// </summary>
        async void OnPushReceived(object sender, Push.PushNotificationEventArgs e)
        {
            var result = "Push notification received:";

            if (!string.IsNullOrEmpty(e.Title))
                result += $"\n\tTitle: {e.Title}";

            if (!string.IsNullOrEmpty(e.Message))
                result += $"\n\tMessage: {e.Message}";

            // When Data is null the lifted comparison null > 0 is false, so the Data section is
            // skipped.
            if (e.Data?.Count > 0)
            {
                result += "\n\tData:";

                foreach (var kvp in e.Data)
                    result += $"\n\t\tKey: {kvp.Key} Value: {kvp.Value}";
            }

            await Current.MainPage.DisplayAlert("Información", result, "OK");
        }
        /// <summary>
        /// IdSocioVellaro is checked first, so when both ids are set the token is registered only
        /// for IdSocioVellaro, under MarcaAxis. For IdSocio alone it is registered twice: once with
        /// the default brand argument and once with MarcaJalvirex. HasSendToken becomes true only
        /// when both results are non-null with Error false. With neither id set, nothing is sent
        /// and HasSendToken keeps its value.
        /// </summary>
        async void OnPushTokenRefresh(object sender, Push.PushTokenEventArgs e)
        {
            try
            {
                if (Settings.IdSocioVellaro != 0)
                {

                    HomeModel model = new HomeModel();
                    LoginModel logInModel = new LoginModel();
                    // ConfigureAwait(false) lets the rest of the handler continue off the UI
                    // thread; after it, only Settings are written and no UI is touched.
                    var modelResult = await logInModel.AddActualizarDeviceUser(new Entities.NotificacionDevice() { IdPersona = Settings.IdSocioVellaro, Token = e.Token, PersonaRegistro = Settings.IdSocioVellaro }, Constants.ApiConstants.MarcaAxis).ConfigureAwait(false);

                    if (modelResult != null)
                    {
                        if (modelResult.Error == false)
                        {
                            Settings.HasSendToken = true;
                        }
                        else
                        {
                            Settings.HasSendToken = false;
                        }
                    }
                    else
                    {
                        Settings.HasSendToken = false;
                    }

                }
                else if (Settings.IdSocio != 0)
                {
                    HomeModel model = new HomeModel();
                    LoginModel logInModel = new LoginModel();
                    var modelResult = await logInModel.AddActualizarDeviceUser(new Entities.NotificacionDevice() { IdPersona = Settings.IdSocio, Token = e.Token, PersonaRegistro = Settings.IdSocio }).ConfigureAwait(false);

                    var modelResult2 = await logInModel.AddActualizarDeviceUser(new Entities.NotificacionDevice() { IdPersona = Settings.IdSocio, Token = e.Token, PersonaRegistro = Settings.IdSocio }, Constants.ApiConstants.MarcaJalvirex).ConfigureAwait(false);
                    if (modelResult != null)
                    {
                        if (modelResult.Error == false && modelResult2 != null && modelResult2.Error == false)
                        {
                            Settings.HasSendToken = true;
                        }
                        else
                        {
                            Settings.HasSendToken = false;
                        }
                    }
                    else
                    {
                        Settings.HasSendToken = false;
                    }
                }
                

            }
            catch (Exception ex)
            {
                // Any exception, including one from either registration call, records the token as
                // not sent.
                Settings.HasSendToken = false;
            }
        }
        /// <summary>
        /// For a signed-in member, raises "Update" when IdMarca is 0 and "UpdateAxis" otherwise,
        /// carrying the notification history id with OpenNotificacion false; subscribers must
        /// listen under the message name that matches the member's brand.
        /// </summary>
        async void OnPushOpened(object sender, Push.PushNotificationEventArgs e)
        {
            try
            {
                if (Settings.IdSocio != 0)
                {
                    if (Settings.IdMarca == 0)
                    {
                        MessagingCenter.Send(this, "Update", new
                        {
                            IdNotificacionHistorial = e.IdNotificacionHistorial,
                            OpenNotificacion = false,
                        });
                    }
                    else
                    {
                        MessagingCenter.Send(this, "UpdateAxis", new
                        {
                            IdNotificacionHistorial = e.IdNotificacionHistorial,
                            OpenNotificacion = false,
                        });
                    }
                }
                
                // On Android a non-empty IdNotificacionHistorial is also passed to
                // LoginModel.OpenNotification, whether or not a member is signed in.
                if (!string.IsNullOrEmpty(e.IdNotificacionHistorial) && (Device.RuntimePlatform == Device.Android))
                {
                    Message message = new Message();
                    LoginModel logInModel = new LoginModel();
                    message = await logInModel.OpenNotification(e.IdNotificacionHistorial);

                }
            }
            catch (Exception ex)
            {

            }
        }

    }

}
