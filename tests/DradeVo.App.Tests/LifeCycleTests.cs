/*
 * Exercises the app's lifecycle through the AppSession host: sleep and resume after the device
 * culture changes, push notifications that arrive, are picked or start the app, and logging out.
 * Push builds the event args the host hands to the app, with the route in Data["PageToOpen"] and
 * an optional JSON string in Data["Parameters"]. Some tests check the server directly with an
 * HttpClient that carries the bearer token the app saved in Settings. Every test that builds a new
 * App or calls App.LogOut taps SwitchRecordar before logging in.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using DradeVo.App.Helpers;
using DradeVo.App.Views;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Push;
using Xamarin.Forms;
using Xunit;

namespace DradeVo.App.Tests
{
    /// <summary>App start, sleep and resume, the language on resume, push notifications and App.LogOut.</summary>
    public class LifeCycleTests
    {
        /// <summary>
        /// Parameters is added only when given, so routes called without it see no such key.
        /// idHistorial fills IdNotificacionHistorial, which the opened-push test uses.
        /// </summary>
        static PushNotificationEventArgs Push(string pageToOpen, string parameters = null, string idHistorial = null)
        {
            var e = new PushNotificationEventArgs { Title = "Aviso", Message = "Tienes una novedad", IdNotificacionHistorial = idHistorial };
            e.Data["PageToOpen"] = pageToOpen;
            if (parameters != null) e.Data["Parameters"] = parameters;
            return e;
        }

        // On resume the device language decides the strings: English for "en", Spanish for any other.
        [Theory]
        [InlineData("en", "SECURITY REGULATIONS", "2")]
        [InlineData("fr", "REGLAMENTO DE SEGURIDAD", "1")]
        public void ResumeFollowsTheDeviceLanguage(string language, string title, string languageId)
        {
            // CrossMultilingual.Current is static, so the device culture is saved here and
            // restored in finally, together with es-MX as the current culture, so later tests run
            // in Spanish.
            var device = CrossMultilingual.Current.DeviceCultureInfo;
            try
            {
                using var s = new AppSession();
                s.Login();
                // The culture changes after login, so only the resume path can pick it up.
                CrossMultilingual.Current.DeviceCultureInfo = new CultureInfo(language);
                s.Host.Sleep();
                s.Host.Resume();
                s.Host.SwitchTab("Más");
                s.Host.Tap("GridReglamentoSeguridad");

                Assert.Contains("label: " + title, s.Page);
                // The data rows expect LanguageId "2" for English and "1" for the other culture.
                Assert.Equal(languageId, Settings.LanguageId);
                Assert.Empty(s.Host.Errors);   // the pages still find every global resource
            }
            finally
            {
                CrossMultilingual.Current.DeviceCultureInfo = device;
                CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("es-MX");
            }
        }

        // A push received shows App's alert with its title, message and data.
        [Fact]
        public void PushReceivedShowsItsAlert()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.PushReceived(Push("nada"));

            var alert = s.Host.Dialog;
            // The alert text carries the title, the message and each data entry as "Key: … Value:
            // …".
            Assert.Equal("Información", alert.Title);
            Assert.Contains("Push notification received:", alert.Message);
            Assert.Contains("Title: Aviso", alert.Message);
            Assert.Contains("Message: Tienes una novedad", alert.Message);
            Assert.Contains("Key: PageToOpen Value: nada", alert.Message);
        }

        // After a logout from the side menu and a new login, a notification alerts once.
        [Fact]
        public void PushAfterLoggingInAgainAlertsOnce()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.OpenMenu();
            // Row 4 of the side menu asks for confirmation. Its Accept label is read from the
            // dialog itself, so the test does not depend on the label's wording.
            s.Host.TapListItem("sampleListView", 4);
            s.Host.Answer(s.Host.Dialog.Accept);
            s.Login();
            s.Host.PushReceived(Push("solicitud"));

            // Exactly one "Aviso" alert is expected. A second would mean the push was handled
            // twice after logging in again.
            Assert.Single(s.Host.Dialogs, d => d.Title == "Aviso");
        }

        // Each notification opens what TabPage routes it to, whether it arrives, is picked or starts the app.
        [Theory]
        [InlineData("arrives", "solicitud", null, typeof(CuentasAsociadasListPage))]
        [InlineData("picked", "comunicado", null, typeof(ComunicadosPage))]
        [InlineData("picked", "VicioOcultoPage", "{\"IdIncidente\":1}", typeof(VicioOcultoPage))]
        [InlineData("starts", "comunicado", "{\"idNotificacion\":2}", typeof(ComunicadoPage))]
        [InlineData("starts", "incidente", "{\"IdIncidente\":2}", typeof(IncidentePage))]
        [InlineData("starts", "IncidenteChat", "{\"Id\":3,\"IdIncidente\":1}", typeof(IncidenteChatPage))]
        public void NotificationOpensItsPage(string how, string pageToOpen, string parameters, System.Type page)
        {
            using var s = new AppSession();
            s.Host.Tap("SwitchRecordar");
            s.Login();
            var e = Push(pageToOpen, parameters);
            // "arrives" feeds PushReceived, "picked" feeds PushOpened, and any other value starts
            // a new App with the push.
            if (how == "arrives") s.Host.PushReceived(e);
            else if (how == "picked") s.Host.PushOpened(e);
            else
            {
                // On a cold start the residencial chooser appears and is answered before the
                // routed page opens.
                s.Host.PushStartsApp(() => new App(), e);
                s.Host.Answer("Residencial Los Olivos");
            }

            Assert.IsType(page, s.Host.CurrentPage);
            // After App's push alert, the last dialog is the request page's own "Aviso" alert.
            if (how == "arrives")   // after the push alert, the request's own alert
                Assert.Equal("Aviso", s.Host.Dialogs.Last().Title);
            Assert.Empty(s.Host.Errors);
        }

        // A chat message notification refreshes the open chat.
        [Fact]
        public void ChatNotificationRefreshesTheOpenChat()
        {
            using var s = new AppSession();
            s.Host.Tap("SwitchRecordar");
            s.Login();
            s.Host.PushStartsApp(() => new App(), Push("IncidenteChat", "{\"Id\":3,\"IdIncidente\":1}"));
            s.Host.Answer("Residencial Los Olivos");
            // Waits for the chat's first page, so the message posted next cannot simply come in
            // with the initial load.
            IncidentesTests.Until(s, () => !((DradeVo.App.ViewModel.IncidenteChatViewModel)s.Host.CurrentPage.BindingContext).IsLoading);   // the chat's first page has loaded
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            // Posts the message straight to the API as the logged-in user. The response's "result"
            // is the stored message.
            var sent = http.PostAsync(s.Api + "/api/IncidenteChatApi", new StringContent("{\"IdIncidente\":1,\"Mensaje\":\"Ya quedó, gracias\"}", System.Text.Encoding.UTF8, "application/json")).Result;
            var mensaje = JObject.Parse(sent.Content.ReadAsStringAsync().Result)["result"];
            // The stored message becomes the push Parameters in compact JSON, the shape the
            // IncidenteChat route reads.
            s.Host.PushReceived(Push("IncidenteChat", mensaje.ToString(Newtonsoft.Json.Formatting.None)));

            Assert.IsType<IncidenteChatPage>(s.Host.CurrentPage);
            Assert.Contains("Ya quedó, gracias", s.Page);
        }

        // A push opened on Android tells the server, which marks that notification read.
        [Fact]
        public void OpenedPushIsMarkedReadOnTheServer()
        {
            using var s = new AppSession();
            s.Login();
            // The picked push carries history id "3".
            s.Host.PushOpened(Push("nada", idHistorial: "3"));

            using var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            var list = JObject.Parse(http.GetStringAsync(s.Api + "/api/NotificacionesApi").Result)["result"];
            // Notification 3 is read while 2 stays unread, so only the one named by the push was
            // marked.
            Assert.True((bool)list.Single(n => (long)n["IdNotificacion"] == 3)["Leida"]);
            Assert.False((bool)list.Single(n => (long)n["IdNotificacion"] == 2)["Leida"]);
        }

        // App.LogOut clears the session settings it names and shows WelcomeView.
        [Fact]
        public void AppLogOutShowsTheLoginPage()
        {
            using var s = new AppSession();
            s.Host.Tap("SwitchRecordar");
            s.Login();
            // LogOut is executed through Host.Run, the same way the tests reach other app objects.
            s.Host.Run(() => ((App)Application.Current).LogOut.Execute(null));

            Assert.IsType<WelcomeView>(s.Host.CurrentPage);
            // The password setting is cleared to an empty string, not null.
            Assert.Equal("", Settings.Password);
            Assert.Empty(s.Host.Errors);
        }
    }
}
