/*
 * Drives the app through an AppSession and its host, which taps, types, answers dialogs and
 * switches tabs, to check the account flows end to end. Each test checks dialog texts, the type of
 * the current page, the page text read through s.Page, and values kept in Settings. Each test
 * opens its own session with using, so the session is disposed even when an assertion fails. Photo
 * and MailedCode feed the flows that need a picture or a mailed code: Photo gives
 * CrossMedia.HostPhotoPath a file, and MailedCode pulls the code out of console output. Push and
 * Named are thin wrappers that run through s.Host.Run against the current page.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using DradeVo.App.Helpers;
using DradeVo.App.Views;
using Plugin.Media;
using Xamarin.Forms;
using Xunit;

namespace DradeVo.App.Tests
{
    /// <summary>The account jobs: sign up, password, residentials and zones, profile, linked accounts, notifications, consumption.</summary>
    public class AccountTests
    {
        /// <summary>A 1x1 PNG the media stand-in hands back as the camera or gallery photo.</summary>
        static string Photo()
        {
            // The path is fixed, so every call rewrites the same temp file with the bytes decoded
            // from the Base64 literal, and tests that ask for a photo all point at one file.
            string path = Path.Combine(Path.GetTempPath(), "dradevo-account-photo.png");
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            return path;
        }

        /// <summary>Runs the steps and returns the last access code the API stand-in mailed meanwhile.</summary>
        static string MailedCode(Action steps)
        {
            // Console output is redirected into a StringWriter for the length of the steps. The
            // finally block restores the old writer even when a step throws, so later output is
            // not swallowed.
            var old = Console.Out;
            var mail = new StringWriter();
            Console.SetOut(mail);
            try { steps(); }
            finally { Console.SetOut(old); }
            // The lazy .*? stops at the first run of six digits after each "MAIL to". For "MAIL to
            // ana: 123456" the group is "123456". Last() keeps the most recent mail and throws
            // InvalidOperationException when nothing matched.
            return Regex.Matches(mail.ToString(), @"MAIL to .*?(\d{6})").Last().Groups[1].Value;
        }

        static void Push(AppSession s, Page page) => s.Host.Run(() => s.Host.CurrentPage.Navigation.PushAsync(page));

        static T Named<T>(AppSession s, string name) where T : Element => s.Host.Run(() => s.Host.CurrentPage.FindByName<T>(name));

        static void FillSignUp(AppSession s, string correo, string confirmacion, string numero)
        {
            // The button opens the sign-up form. The Type calls that follow fill its fields, and
            // the test that called this helper then taps "Registrarse" itself.
            s.Host.Tap("RegistrarseButton");
            s.Host.Type("NOMBRE(S)", "Mario");
            s.Host.Type("Apellido paterno", "López");
            s.Host.Type("Correo electrónico", correo);
            s.Host.Type("Confirmación de correo", confirmacion);
            s.Host.Type("Número de acción", numero);
        }

        static void OpenProfileItem(AppSession s, int item)
        {
            s.Host.SwitchTab("Perfil");
            s.Host.TapListItem("sampleListView", item);
        }

        static void LogOut(AppSession s)
        {
            s.Host.SwitchTab("Perfil");
            // The logout row is index 5, or 6 when a "ELIMINAR CUENTA" row is shown above it. The
            // confirmation is then accepted with the dialog's own accept text, whatever that text
            // is.
            s.Host.TapListItem("sampleListView", s.Page.Contains("ELIMINAR CUENTA") ? 6 : 5);
            s.Host.Answer(s.Host.Dialog.Accept);
        }

        // Membership number with code 1: the access code goes by mail and logs the new user in.
        [Fact]
        public void SignUpMailsAnAccessCodeThatLogsIn()
        {
            using var s = new AppSession();
            // Set before the steps run, so answering "Cámara" to the photo sheet hands the app
            // this file.
            CrossMedia.HostPhotoPath = Photo();
            string code = MailedCode(() =>
            {
                FillSignUp(s, "mario@demo.example", "mario@demo.example", "A-101");
                s.Host.Tap("Tomar foto");
                s.Host.Answer("Cámara");
                s.Host.Tap("Registrarse");
            });
            Assert.Contains("código de acceso", s.Host.Dialog.Message);
            s.Host.Answer("OK");

            // Closing the dialog leaves the user on WelcomeView. There the mailed code is typed in
            // as the password.
            Assert.IsType<WelcomeView>(s.Host.CurrentPage);
            s.Host.Type("EntryPassword", code);
            s.Host.Tap("INGRESAR");
            Assert.Contains("tabs: *Home*", s.Page);
            Assert.Equal("mario@demo.example", Settings.User);
        }

        // Sign-up code 2 and the forced password change: the PIN becomes the password, the user is in, and the
        // change-password page opens with its alert.
        [Fact]
        public void SignUpWithPinLogsInAndAsksForANewPassword()
        {
            using var s = new AppSession();
            FillSignUp(s, "ana@demo.example", "ana@demo.example", "A-102");
            s.Host.Tap("Registrarse");
            s.Host.Type("NIP", "4321");
            s.Host.Tap("Continuar");
            s.Host.Answer("OK");

            // The PIN flow ends on ChangePasswordPage with its alert still open. A token is
            // already stored and the first-entry NIP flag is cleared.
            Assert.IsType<ChangePasswordPage>(s.Host.CurrentPage);
            Assert.Equal("Por seguridad es necesario que cambies tu contraseña.", s.Host.Dialog.Message);
            Assert.False(string.IsNullOrEmpty(Settings.Token));
            Assert.False(Settings.FirstEnterNip);
        }

        [Fact]
        public void SignUpRejectsDifferentEmailsAndAnUnknownNumber()
        {
            using var s = new AppSession();
            FillSignUp(s, "mario@demo.example", "otro@demo.example", "Z-999");
            s.Host.Tap("Registrarse");
            Assert.Equal("Verifique que los datos del correo sean correctos.", s.Host.Dialog.Message);
            s.Host.Answer("OK");

            // With the confirmation now equal to the email, only the unknown membership number
            // Z-999 is left for the second dialog to reject.
            s.Host.Type("otro@demo.example", "mario@demo.example");
            s.Host.Tap("Registrarse");
            Assert.Equal("El número de acción no existe, verifícalo con la administración.", s.Host.Dialog.Message);
        }

        // WelcomeView's link; the mailed code logs in.
        [Fact]
        public void RecoveredAccessCodeLogsIn()
        {
            using var s = new AppSession();
            string code = MailedCode(() =>
            {
                s.Host.Tap("RecuperarLabel");
                s.Host.Type("EntryCorreo", "familiar@demo.example");
                s.Host.Tap("Continuar");
            });
            Assert.Contains("enviado", s.Host.Dialog.Message);
            s.Host.Answer("OK");

            Assert.IsType<WelcomeView>(s.Host.CurrentPage);
            s.Login("familiar@demo.example", code);
            Assert.Contains("tabs: *Home*", s.Page);
        }

        [Fact]
        public void RecoverPasswordNeedsAKnownEmail()
        {
            using var s = new AppSession();
            s.Host.Tap("RecuperarLabel");
            s.Host.Tap("Continuar");
            Assert.Equal("Debe ingresar su correo.", s.Host.Dialog.Message);
            s.Host.Answer("OK");

            s.Host.Type("EntryCorreo", "nadie@demo.example");
            s.Host.Tap("Continuar");
            Assert.Equal("El correo no está registrado.", s.Host.Dialog.Message);
        }

        // The password change from the side menu: afterwards only the new password logs in.
        [Fact]
        public void ChangedPasswordIsTheOnlyOneThatLogsIn()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.OpenMenu();
            // Index 3 of the side menu opens the password change. Index 4 below is the logout,
            // confirmed with the dialog's accept text.
            s.Host.TapListItem("sampleListView", 3);
            s.Host.Type("EntryPassword", "Nueva99");
            s.Host.Type("EntryConfirmPassword", "Nueva99");
            s.Host.Tap("GUARDAR CAMBIOS");
            Assert.Equal("La contraseña se actualizó correctamente.", s.Host.Dialog.Message);
            s.Host.Answer("OK");

            s.Host.OpenMenu();
            s.Host.TapListItem("sampleListView", 4);
            s.Host.Answer(s.Host.Dialog.Accept);
            // After the change, the seeded password must be refused and only "Nueva99" lets the
            // user in.
            s.Login(password: AppSession.ResidentePassword);
            Assert.Equal("El usuario o la contraseña son incorrectos.", s.Host.Dialog.Message);
            s.Host.Answer("OK");
            s.Login(password: "Nueva99");
            Assert.Contains("tabs: *Home*", s.Page);
        }

        [Fact]
        public void ChangePasswordRejectsAMismatch()
        {
            using var s = new AppSession();
            s.Login();
            OpenProfileItem(s, 4);
            s.Host.Type("EntryPassword", "Nueva99");
            s.Host.Type("EntryConfirmPassword", "Nueva98");
            s.Host.Tap("GUARDAR CAMBIOS");

            Assert.Equal("Las contraseñas no coinciden.", s.Host.Dialog.Message);
            Assert.IsType<ChangePasswordPage>(s.Host.CurrentPage);
        }

        // The profile tab's carousel; RootPage rebuilds for the other residential.
        [Fact]
        public void SwitchResidentialRebuildsTheAppForIt()
        {
            using var s = new AppSession();
            s.Login();
            // The tab page is taken before the switch, so NotSame proves that the Detail
            // navigation page now shows a rebuilt page.
            var tabs = s.Host.Run(() => ((NavigationPage)((MasterDetailPage)s.Host.App.MainPage).Detail).CurrentPage);
            s.Host.SwitchTab("Perfil");
            // Row 1 of the profile carousel list is the other residential. "Sí" confirms the
            // switch.
            s.Host.TapListItem(null, 1);
            s.Host.Answer("Sí");

            var nuevas = s.Host.Run(() => ((NavigationPage)((MasterDetailPage)s.Host.App.MainPage).Detail).CurrentPage);
            Assert.NotSame(tabs, nuevas);
            Assert.Equal("Residencial Bosque Real", Settings.NombreZona);
            Assert.Equal("https://files.example/demo/bosque.png", Settings.LogoZona);
            var logo = Named<Image>(s, "ImagenLogo");
            // The logo image in the rebuilt page must point at the new zone's URL, the same value
            // Settings.LogoZona holds.
            Assert.Equal("https://files.example/demo/bosque.png", ((UriImageSource)logo.Source).Uri.ToString());
            s.Host.SwitchTab("Perfil");
            Assert.Contains("Residencial Bosque Real | Actual", s.Page);
        }

        // The root page of a session that was logged out is not rebuilt by the next session's switch.
        [Fact]
        public void SwitchResidentialLeavesALoggedOutRootPageAlone()
        {
            using var s = new AppSession();
            s.Login();
            // The old root page and its Detail are taken before logging out, so the assertion
            // below can check that they are untouched after the new session's switch.
            var anterior = s.Host.Run(() => (MasterDetailPage)s.Host.App.MainPage);
            var detalle = s.Host.Run(() => anterior.Detail);
            LogOut(s);
            s.Login();
            s.Host.SwitchTab("Perfil");
            s.Host.TapListItem(null, 1);
            s.Host.Answer("Sí");

            // Same reference: the switch made after the second login did not set a new Detail on
            // the root page from the first login.
            Assert.Same(detalle, s.Host.Run(() => anterior.Detail));
        }

        // A user without zones lands on my zones after logging in and requests one.
        [Fact]
        public void RequestedZoneIsStoredAndListed()
        {
            using var s = new AppSession();
            // This account has no zones, so logging in lands on ZonasUsuarioPage with an alert.
            s.Login("sin.zonas@demo.example", "Vecino123");
            Assert.IsType<ZonasUsuarioPage>(s.Host.CurrentPage);
            Assert.StartsWith("Actualmente no tienes zonas", s.Host.Dialog.Message);
            s.Host.Answer("OK");

            s.Host.Tap("SOLICITAR ZONAS");
            s.Host.Tap("SOLICITAR");
            // Tapping SOLICITAR with nothing selected must first raise the validation dialog. Only
            // then is row 0 picked and sent.
            Assert.Equal("Debe seleccionar por lo menos una zona.", s.Host.Dialog.Message);
            s.Host.Answer("OK");
            s.Host.TapListItem(null, 0);
            s.Host.Tap("SOLICITAR");
            s.Host.Answer("OK");

            Assert.IsType<ZonasUsuarioPage>(s.Host.CurrentPage);
            // SendRefreshing sets off the list's pull-to-refresh as a user gesture would. The page
            // then reloads and shows the new request as pending.
            s.Host.Run(() => ((IListViewController)s.Host.CurrentPage.Descendants().OfType<ListView>().First()).SendRefreshing());
            Assert.Contains("Privada Olivo | Solicitud pendiente", s.Page);
        }

        // Only the demo account offers it; afterwards that login fails.
        [Fact]
        public void DeletedAccountCannotLogInAgain()
        {
            using var s = new AppSession();
            s.Login("cuenta.prueba@demo.example", "Prueba123");
            // Profile row 5 is the account deletion, which only this demo account shows. "Sí"
            // confirms it and "OK" closes the result.
            OpenProfileItem(s, 5);
            s.Host.Answer("Sí");
            s.Host.Answer("OK");

            Assert.IsType<WelcomeView>(s.Host.CurrentPage);
            s.Login("cuenta.prueba@demo.example", "Prueba123");
            Assert.Equal("El usuario o la contraseña son incorrectos.", s.Host.Dialog.Message);
        }

        // Name and photo are read back after a restart.
        [Fact]
        public void PersonalDataIsReadBackAfterARestart()
        {
            using var s = new AppSession();
            CrossMedia.HostPhotoPath = Photo();
            s.Login();
            OpenProfileItem(s, 2);
            s.Host.Type("EntryNombres", "Laura Elena");
            s.Host.Tap("avatar");
            s.Host.Answer("Galería");
            s.Host.Tap("GUARDAR CAMBIOS");
            Assert.Equal("Los datos se guardaron con éxito.", s.Host.Dialog.Message);
            s.Host.Answer("OK");

            // Start restarts the app inside the same session. Data saved before it must therefore
            // come back from storage or the API.
            s.Start();
            // The restart may ask which residential to open. Choosing Los Olivos keeps the test on
            // the same one, and with no dialog the ?. leaves the branch skipped.
            if (s.Host.Dialog?.Kind == "actionsheet")
                s.Host.Answer("Residencial Los Olivos");
            OpenProfileItem(s, 2);
            Assert.Equal("Laura Elena", Named<Entry>(s, "EntryNombres").Text);
            // User is read through reflection on the page's BindingContext. The photo URI must
            // begin with s.Api, so it is an address on the API and not the local file. A User that
            // is not a ProfileUser gives "".
            Assert.StartsWith(s.Api, ((PerfilPage)s.Host.CurrentPage).BindingContext.GetType().GetProperty("User")
                .GetValue(((PerfilPage)s.Host.CurrentPage).BindingContext) is Entities.ProfileUser u ? u.FotoUri : "");
        }

        [Fact]
        public void PersonalDataNeedsAName()
        {
            using var s = new AppSession();
            s.Login();
            OpenProfileItem(s, 2);
            s.Host.Type("EntryNombres", "");
            s.Host.Tap("GUARDAR CAMBIOS");
            Assert.Equal("El nombre es obligatorio.", s.Host.Dialog.Message);
        }

        // The seeded request rejected, a linked account unlinked, the holder's switch kept.
        [Fact]
        public void LinkedAccountsAreAnsweredUnlinkedAndTheSwitchIsKept()
        {
            using var s = new AppSession();
            s.Login();
            OpenProfileItem(s, 3);
            // The seeded request row shows name, email and both answer buttons. After BtnRechazar
            // and OK, the name is gone.
            Assert.Contains("Andrea Hernández | nuevo.socio@demo.example | Aceptar | Rechazar", s.Page);
            s.Host.Tap("BtnRechazar");
            s.Host.Answer("OK");
            Assert.DoesNotContain("Andrea", s.Page);

            s.Host.Tap("BtnDesasociar");
            s.Host.Answer("OK");
            // Unlinking the only linked account leaves the list empty.
            Assert.Contains("list ListViewCuentas: 0 items", s.Page);

            // The holder's switch is turned off, then the test logs out and back in. Seeing "off"
            // afterwards shows the state outlived the session.
            s.Host.Tap("SwitchEstado");
            s.Host.Back();
            LogOut(s);
            s.Login();
            OpenProfileItem(s, 3);
            Assert.Contains("switch SwitchEstado: off", s.Page);
        }

        // One opens, an event's and a claim's open their pages, one is deleted.
        [Fact]
        public void NotificationsOpenTheirPagesAndOneIsDeleted()
        {
            using var s = new AppSession();
            s.Login();
            OpenProfileItem(s, 1);
            // Three seeded notifications. Row 2 opens a plain notification, row 0 an event and row
            // 1 a claim, each checked by its page type.
            Assert.Contains("list ListViewNotificaciones: 3 items", s.Page);
            s.Host.TapListItem(null, 2);
            Assert.IsType<NotificacionPage>(s.Host.CurrentPage);
            Assert.Contains("Bienvenida a la app de tu residencial.", s.Page);
            s.Host.Back();
            s.Host.TapListItem(null, 0);
            Assert.IsType<EventoPage>(s.Host.CurrentPage);
            Assert.Contains("Partido de pádel", s.Page);
            s.Host.Back();
            s.Host.TapListItem(null, 1);
            Assert.IsType<VicioOcultoPage>(s.Host.CurrentPage);
            s.Host.Back();

            // A long press on the row offers "Eliminar".
            s.Host.Run(() =>
            {
                var lv = s.Host.CurrentPage.FindByName<ListView>("ListViewNotificaciones");
                // TemplatedItems[2] is the third row, the welcome notification. Single() throws
                // unless the cell has exactly one context action, and Activate runs it as choosing
                // it from the menu would.
                var cell = ((ITemplatedItemsView<Cell>)lv).TemplatedItems[2];
                ((IMenuItemController)cell.ContextActions.Single()).Activate();
            });
            s.Host.Answer("OK");
            Assert.Contains("list ListViewNotificaciones: 2 items", s.Page);
            s.Host.Back();
            OpenProfileItem(s, 1);
            // Reopening the list shows the deletion outlived the page: the welcome text is gone.
            Assert.DoesNotContain("Bienvenida", s.Page);
        }

        // The months, then this month's detail, ten at a time.
        [Fact]
        public void ConsumptionShowsTheMonthsThenAMonthPaged()
        {
            using var s = new AppSession();
            s.Login();
            OpenProfileItem(s, 0);
            Assert.IsType<ConsumoPage>(s.Host.CurrentPage);
            // Row 0 of the months list opens the current month's detail.
            s.Host.TapListItem(null, 0);

            Assert.IsType<ConsumosListPage>(s.Host.CurrentPage);
            Assert.Contains("list: 10 items", s.Page);
            s.Host.Run(() =>
            {
                var lv = s.Host.CurrentPage.Descendants().OfType<ListView>().First();
                var items = (System.Collections.IList)lv.ItemsSource;
                // SendCellAppearing is raised for the last loaded item, as scrolling to the end
                // would. That triggers the next load, and the count grows from 10 to 12.
                lv.SendCellAppearing(new ViewCell { BindingContext = items[items.Count - 1] });
            });
            Assert.Contains("list: 12 items", s.Page);
            var total = (decimal)s.Host.CurrentPage.BindingContext.GetType().GetProperty("Total").GetValue(s.Host.CurrentPage.BindingContext);
            // The expected total is written as twelve addends, one for each of the twelve rows now
            // listed. They add up to 4755.
            Assert.Equal(70m + 55 + 95 + 180 + 250 + 300 + 55 + 40 + 60 + 95 + 55 + 3500, total);
        }

        // The pending request (pushed: nothing in the app opens it) is accepted.
        [Fact]
        public void PendingRequestIsAccepted()
        {
            using var s = new AppSession();
            s.Login();
            // The page is pushed by hand because no flow in the app opens it.
            Push(s, new SolicitudesPendientesPage());
            Assert.Contains("Andrea Hernández", s.Page);
            s.Host.Tap("Aceptar");
            s.Host.Answer("OK");

            // After accepting and closing the dialog, the page has been left. Profile row 3 then
            // lists Andrea as linked, with only the Desasociar action.
            Assert.IsNotType<SolicitudesPendientesPage>(s.Host.CurrentPage);
            OpenProfileItem(s, 3);
            Assert.Contains("Andrea Hernández | nuevo.socio@demo.example | Desasociar", s.Page);
        }

        // The community picker (pushed before login), searched by name; the choice is kept.
        [Fact]
        public void PickedCommunityIsKept()
        {
            using var s = new AppSession();
            bool cerrada = false;
            // The subscriber is this test object. The finally block unsubscribes it even if an
            // assertion fails, so the static MessagingCenter keeps no handler for later tests.
            MessagingCenter.Subscribe<ZonasPage>(this, "CerrarZonas", p => cerrada = true);
            try
            {
                // The picker is pushed as a modal on the start page, before any login.
                s.Host.Run(() => s.Host.CurrentPage.Navigation.PushModalAsync(new ZonasPage()));
                s.Host.Type("Busca tu residencial", "Bosque");
                // Searching "Bosque" must narrow the list to one row, and tapping that row sends
                // "CerrarZonas".
                Assert.Contains("1 items", s.Page);
                s.Host.TapListItem("ListViewZonas", 0);
            }
            finally { MessagingCenter.Unsubscribe<ZonasPage>(this, "CerrarZonas"); }

            Assert.True(cerrada);
            // The chosen community's id, name, logo and latitude are all stored in Settings.
            Assert.Equal(2, Settings.IdZona);
            Assert.Equal("Residencial Bosque Real", Settings.NombreZona);
            Assert.Equal("https://files.example/demo/bosque.png", Settings.LogoZona);
            Assert.Equal("19.4326", Settings.LatitudZona);
        }
    }
}
