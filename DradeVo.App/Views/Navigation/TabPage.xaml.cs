/*
 * Hosts the app's bottom tab bar and routes in-app and notification-bar messages to the matching
 * screens. The constructor decides which tabs stay from the stored roles and numbered permissions,
 * and subscribes to four MessagingCenter messages sent by App; most handlers pop the navigation
 * stack to its root before pushing target pages. A static reference to the latest instance lets
 * each new page unsubscribe the previous one, and sign-out from the profile tab also unsubscribes
 * before being re-raised as CerrarSesion. On each appearance the page may force a one-time
 * password change and checks the user's zones, sending users without zones to the profile tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.ViewModel;
using Newtonsoft.Json;
using Plugin.Multilingual;
using BottomBar.XamarinForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabPage : BottomBarPage
    {
        /// <summary>
        /// Raised after this page has dropped its message subscriptions, in response to the profile
        /// tab's own sign-out event; the sender is this page and the args are empty.
        /// </summary>
        public event EventHandler CerrarSesion;
        /// <summary>
        /// Most recently constructed instance; MessagingCenter keys subscriptions by subscriber, so
        /// an older page would otherwise keep receiving and handling the same messages alongside
        /// the new one.
        /// </summary>
        static TabPage _actual;

        public TabPage()
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            
            // Must run before the tab fields below are touched, since TabPefil, TabHome and the
            // others are created from the XAML here.
            InitializeComponent();

            BarTextColor = Color.FromHex("#003865");
            FixedMode = true;

            TabPefil.CerrarSesion += TabPefilOnCerrarSesion;
            // The previous page unsubscribes before this one becomes current, so exactly one
            // instance handles each message from here on.
            _actual?.Desuscribir();
            _actual = this;

            // Every handler subscribes with this page as subscriber, so only messages sent
            // by the App instance under these exact names arrive. HubNotification also alerts on
            // requests and refreshes open chats. NotificacionSeleccionada opens screens without an
            // alert. OpenFromNotificationBar rebuilds full stacks for incidents and chats.
            Xamarin.Forms.MessagingCenter.Subscribe<App, Notificaciones>(this, "HubNotification", async (sender, notificacion) =>
            {

                OpenFromNotification(notificacion);

            });

            Xamarin.Forms.MessagingCenter.Subscribe<App, Notificaciones>(this, "NotificacionSeleccionada", async (sender, notificacion) =>
            {

                OpenNotificacionSeleccionada(notificacion);

            });

            Xamarin.Forms.MessagingCenter.Subscribe<App, Notificaciones>(this, "OpenFromNotificationBar", async (sender, notificacion) =>
            {

                OpenFromNotificacionBar(notificacion);

            });

            Xamarin.Forms.MessagingCenter.Subscribe<App>(this, "OpenCarrito", async (sender) =>
            {

                OpenCarrito();

            });

            // Roles is a comma-separated list matched by whole entries: "3,8" splits to ["3","8"]
            // and matches, while "18" does not.
            if (Settings.Roles.Split(',').Contains("8"))
            {
                
                Children.Remove(TabHome);
                Children.Remove(TabComunicados);
                Children.Remove(TabMas);

                // Returning here skips the permission checks, so in this branch TabSoftRestaurant
                // and TabPefil always stay.
                return;
            }           
      
            // Every other user loses TabSoftRestaurant, then each remaining tab is dropped when
            // its numbered permission is missing.
            Children.Remove(TabSoftRestaurant);
           
            PermisosModel permisosModel = new PermisosModel();

            
            
            if (!permisosModel.TienePermiso(1))
            {
                Children.Remove(TabHome);
            }
            
            if (!permisosModel.TienePermiso(2))
            {
                Children.Remove(TabComunicados);
            }
            
            if (!permisosModel.TienePermiso(4))
            {
                Children.Remove(TabMas);
            }
            
            if (!permisosModel.TienePermiso(3))
            {
                Children.Remove(TabPefil);
            }
        }

        /// <summary>
        /// Pops to the root page, then selects whichever tab is first after the removals made in
        /// the constructor.
        /// </summary>
        private async void GoHome()
        {
            await Navigation.PopToRootAsync();
            SelectedItem = Children[0];
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The flag is cleared before navigating, so the forced password change runs only on
            // the first appearance after it is set.
            if (Settings.FirstEnterNip)
            {
                Settings.FirstEnterNip = false;
                GoToSolicitudes();   
            }
            
            // Runs on every appearance, so a user who still has no zones is sent to the zones
            // screen each time the page shows.
            CheckZonas();
        }

        /// <summary>
        /// Unsubscribing first keeps this page from handling notifications once listeners of
        /// CerrarSesion start tearing it down.
        /// </summary>
        private void TabPefilOnCerrarSesion(object sender, EventArgs eventArgs)
        {
            Desuscribir();
            OnCerrarSesion();
        }

        private void Desuscribir()
        {
            Xamarin.Forms.MessagingCenter.Unsubscribe<App, Notificaciones>(this, "HubNotification");
            Xamarin.Forms.MessagingCenter.Unsubscribe<App, Notificaciones>(this, "NotificacionSeleccionada");
            Xamarin.Forms.MessagingCenter.Unsubscribe<App, Notificaciones>(this, "OpenFromNotificationBar");
            Xamarin.Forms.MessagingCenter.Unsubscribe<App>(this, "OpenCarrito");
        }

        private async Task CheckZonas()
        {
            ZonasUsuarioModel zonasUsuarioModel = new ZonasUsuarioModel();

            var rootObject = await zonasUsuarioModel.GetListAsync();
            
            // A failed request counts as having no zones: with Error false and Result.Count 0, or
            // with Error true, TieneZonas becomes false and GoToZonas runs.
            Settings.TieneZonas = !rootObject.Error && rootObject.Result.Count > 0;

            if (!Settings.TieneZonas)
            {
                GoToZonas();
            }
        }

        protected virtual void OnCerrarSesion()
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null invocation.
            EventHandler handler = CerrarSesion;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private async void GoToSolicitudes()
        {
            // Texts come from the AppResources resource set in the assembly that holds
            // TranslateExtension, looked up in the culture chosen by the multilingual plugin.
            var resmgr = new ResourceManager ("DradeVo.App.Resources.AppResources", typeof (TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            // The password screen is opened and awaited before the alert is shown, and the profile
            // tab is selected last so that screen is what the user sees.
            await TabPefil.OpenCambiarContrasena();
            Xamarin.Forms.Application.Current.MainPage.DisplayAlert(resmgr.GetString("Importante",ci),resmgr.GetString("PorSeguridadNecesarioQueCambiesContraseña",ci),"OK");
            SelectedItem = TabPefil;
        }

        public async Task OpenCarrito()
        {
            await Navigation.PushAsync(new CarritoPage());
        }

        private async void GoToZonas()
        {
            var resmgr = new ResourceManager ("DradeVo.App.Resources.AppResources", typeof (TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            // The profile tab is selected before its zones screen opens; the alert joins two
            // resource texts with a line break.
            SelectedItem = TabPefil;
            TabPefil.OpenZonas();

            Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Info", resmgr.GetString("ActualmenteNoTienesZonas",ci)+"\n"+resmgr.GetString("EnviaUnaSolicitudLasZonasQueDeseasTenerAcceso",ci), "OK");
        }

        /// <summary>
        /// Handles HubNotification by PageToOpen; a blank value or an unlisted name such as
        /// "incidente" does nothing here.
        /// </summary>
        private async void OpenFromNotification(Notificaciones notificacion)
        {
            if (!string.IsNullOrWhiteSpace(notificacion.PageToOpen))
            {
                switch (notificacion.PageToOpen)
                {
                    case "solicitud":
                        await Navigation.PopToRootAsync();
                        // After PopToRootAsync only the root remains, so the push is skipped only
                        // when the root or a modal page already is the account list.
                        if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(CuentasAsociadasListPage)) && !Navigation.ModalStack.Any(x => x.GetType() == typeof(CuentasAsociadasListPage)))
                        {
                            await Navigation.PushAsync(new CuentasAsociadasListPage());
                        }
                        
                        // Awaited, so this handler waits until the user dismisses the alert.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(notificacion.Titulo, notificacion.Descripcion, "OK");
                        break;
                    case "comunicado":
                        await OpenComunicados();
                        break;
                    case "VicioOcultoPage":
                       

                        try
                        {
                            JsonSerializerSettings settings = new JsonSerializerSettings()
                            {
                                DateTimeZoneHandling = DateTimeZoneHandling.Local
                            };
                            // DateTimeZoneHandling.Local converts dates in the JSON payload to
                            // local time; any exception from parsing or navigation ends this case
                            // without further action.
                            VicioOcultoNotificacionParameters vicioOcultoNotificacionParameters = JsonConvert.DeserializeObject<VicioOcultoNotificacionParameters>(notificacion.Parameters, settings);
                            await Navigation.PopToRootAsync();
                            // The incident page is pushed only when neither stack already holds
                            // one.
                            if (Navigation.NavigationStack.All(x => x.GetType() != typeof(VicioOcultoPage)))
                            {
                                if (Navigation.ModalStack.All(x => x.GetType() != typeof(VicioOcultoPage)))
                                {
                                    await Navigation.PushAsync(new VicioOcultoPage(vicioOcultoNotificacionParameters.IdIncidente));
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    case "IncidenteChat":
                        // No navigation happens for chats: only chat pages already open are
                        // refreshed in place.
                        if (Navigation.NavigationStack.Any(x => x.GetType() == typeof(IncidenteChatPage)) || Navigation.ModalStack.Any(x => x.GetType() == typeof(IncidenteChatPage)))
                        {
                            // Only pages on the navigation stack are updated; a chat shown only
                            // modally passes the outer check but gets no update.
                            var stackChildren = Navigation.NavigationStack.Where(x => x.GetType() == typeof(IncidenteChatPage));
                            if (stackChildren.Any())
                            {
                                foreach (IncidenteChatPage child in stackChildren)
                                {
                                    // The payload is parsed again for each matching page, so every
                                    // open chat receives its own deserialized copy.
                                    IncidenteChat incidenteChat =  JsonConvert.DeserializeObject<IncidenteChat>(notificacion.Parameters);
                                    child.Update(incidenteChat);
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handles NotificacionSeleccionada with the same routing as OpenFromNotification, but
        /// shows no alert and has no chat case.
        /// </summary>
        private async void OpenNotificacionSeleccionada(Notificaciones notificacion)
        {
            if (!string.IsNullOrWhiteSpace(notificacion.PageToOpen))
            {
                switch (notificacion.PageToOpen)
                {
                    case "solicitud":
                        await Navigation.PopToRootAsync();
                        if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(CuentasAsociadasListPage)) && !Navigation.ModalStack.Any(x => x.GetType() == typeof(CuentasAsociadasListPage)))
                        {
                            await Navigation.PushAsync(new CuentasAsociadasListPage());
                        }
                    
                        break;
                    case "comunicado":
                        await OpenComunicados();
                        break;
                    case "VicioOcultoPage":
                       

                        try
                        {
                            JsonSerializerSettings settings = new JsonSerializerSettings()
                            {
                                DateTimeZoneHandling = DateTimeZoneHandling.Local
                            };
                            VicioOcultoNotificacionParameters vicioOcultoNotificacionParameters = JsonConvert.DeserializeObject<VicioOcultoNotificacionParameters>(notificacion.Parameters, settings);
                            await Navigation.PopToRootAsync();
                            if (Navigation.NavigationStack.All(x => x.GetType() != typeof(VicioOcultoPage)))
                            {
                                if (Navigation.ModalStack.All(x => x.GetType() != typeof(VicioOcultoPage)))
                                {
                                    await Navigation.PushAsync(new VicioOcultoPage(vicioOcultoNotificacionParameters.IdIncidente));
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handles OpenFromNotificationBar; unlike the other handlers it rebuilds whole stacks so
        /// the back button walks through the parent screens.
        /// </summary>
        private async void OpenFromNotificacionBar(Notificaciones notificacion)
        {
            if (!string.IsNullOrWhiteSpace(notificacion.PageToOpen))
            {
                switch (notificacion.PageToOpen)
                {
                    case "solicitud":
                        await Navigation.PopToRootAsync();
                        if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(CuentasAsociadasListPage)) && !Navigation.ModalStack.Any(x => x.GetType() == typeof(CuentasAsociadasListPage)))
                        {
                            await Navigation.PushAsync(new CuentasAsociadasListPage());
                        }
                        
                        break;
                    case "comunicado":
                        
                        // Opens the single announcement named by idNotificacion on top of the
                        // refreshed announcements tab.
                        ComunicadoNotificacionParameters comunicadoNotificacionParameters =
                            JsonConvert.DeserializeObject<ComunicadoNotificacionParameters>(notificacion.Parameters);
                        OpenComunicado(comunicadoNotificacionParameters.idNotificacion);
                        break;
                    case "VicioOcultoPage":
                       

                        try
                        {
                            JsonSerializerSettings settings = new JsonSerializerSettings()
                            {
                                DateTimeZoneHandling = DateTimeZoneHandling.Local
                            };
                            VicioOcultoNotificacionParameters vicioOcultoNotificacionParameters = JsonConvert.DeserializeObject<VicioOcultoNotificacionParameters>(notificacion.Parameters, settings);
                            await Navigation.PopToRootAsync();
                            if (Navigation.NavigationStack.All(x => x.GetType() != typeof(VicioOcultoPage)))
                            {
                                if (Navigation.ModalStack.All(x => x.GetType() != typeof(VicioOcultoPage)))
                                {
                                    await Navigation.PushAsync(new VicioOcultoPage(vicioOcultoNotificacionParameters.IdIncidente));
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    case "IncidenteChat":
                        
                       // Builds root, incident list, incident and chat in that order, so back from
                       // the chat lands on its incident, then on the list.
                       IncidenteChat incidenteChat =
                            JsonConvert.DeserializeObject<IncidenteChat>(notificacion.Parameters);
                        await Navigation.PopToRootAsync();
                        await Navigation.PushAsync(new IncidentesPage());
                        await Navigation.PushAsync(new IncidentePage(new IncidenteViewModel(incidenteChat.IdIncidente)));
                        await Navigation.PushAsync(new IncidenteChatPage(incidenteChat.IdIncidente));
                        break;
                    case "incidente":
                        // Same stack as the chat case minus the chat page, ending on the
                        // incident's detail.
                        IncidenteNotificacionParameters incidenteParameters =
                            JsonConvert.DeserializeObject<IncidenteNotificacionParameters>(notificacion.Parameters);
                        await Navigation.PopToRootAsync();
                        await Navigation.PushAsync(new IncidentesPage());
                        await Navigation.PushAsync(new IncidentePage(new IncidenteViewModel(incidenteParameters.IdIncidente)));
                        break;
                }
            }
        }

        private async Task OpenComunicados()
        {
            // Popping first means the announcements tab is shown without pages left on top of it.
            await Navigation.PopToRootAsync();
            // The list is refreshed and awaited before the tab is selected, so it opens with
            // current data.
            await (TabComunicados.BindingContext as ComunicadosViewModel).Buscar();
            SelectedItem = TabComunicados;
        }

        private async void OpenComunicado(long idNotificacion)
        {
            // Awaiting here makes the pop to root finish first; otherwise it could remove the
            // announcement page pushed next.
            await OpenComunicados();
            await Navigation.PushAsync(new ComunicadoPage(idNotificacion));
        }

    }
}
