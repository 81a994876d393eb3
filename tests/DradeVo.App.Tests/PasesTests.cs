/*
 * Drives the guest pass, secondary pass and exit code screens, checking both what the pages show
 * and what the Store holds in PasesInvitado and Codigos. Passes are found in the store by the full
 * guest name, which the app builds from the three name entries NuevoPase fills. The QR on a page
 * is read by walking the current page's logical tree to its single ZXingBarcodeImageView and
 * taking its BarcodeValue, so it can be compared with the Hash stored for the pass or code. Tests
 * adjust how many passes are available by editing the zone's LimitePasesInvitados in the store.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using DradeVo.App.ViewModel;
using DradeVo.App.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace DradeVo.App.Tests
{
    /// <summary>Guest passes, secondary passes and exit codes.</summary>
    public class PasesTests
    {
        static JObject Pase(AppSession s, string nombre)
        {
            // FirstOrDefault returns null when no pass has that name, which tests use to show a
            // pass was never stored or was deleted.
            lock (s.Store) return s.Store.All("PasesInvitado").FirstOrDefault(p => (string)p["NombreInvitado"] == nombre);
        }

        /// <summary>The value the QR on the current page is drawn from.</summary>
        static string Qr(AppSession s) =>
            s.Host.Run(() => s.Host.CurrentPage.LogicalChildren.OfType<Element>().SelectMany(Descendants).OfType<ZXingBarcodeImageView>().Single().BarcodeValue);

        /// <summary>
        /// Yields the element itself, then every logical descendant depth-first, so the QR is found
        /// however deeply it is nested.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Element> Descendants(Element e) =>
            new[] { e }.Concat(e.LogicalChildren.OfType<Element>().SelectMany(Descendants));

        static void NuevoPase(AppSession s, string nombre, string apellidoP, string apellidoM)
        {
            // Dates and the other fields keep their defaults; callers set them afterwards.
            s.Host.Tap("Nuevo");
            s.Host.Type("EntryInvitado", nombre);
            s.Host.Type("EntryInvitadoApp", apellidoP);
            s.Host.Type("EntryInvitadoApm", apellidoM);
        }

        // A guest pass for a date range (Los Olivos: mode 145, 10 passes a month); it is stored and listed and the remaining passes drop by its days.
        [Fact]
        public void ResidentCreatesAGuestPassForARangeAndHasFewerPassesLeft()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPaseInvitado");
            NuevoPase(s, "Ana", "Ruiz", "Paz");
            // Tomorrow through the day after is two days, which is how many passes the
            // confirmation says will be deducted.
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(1));
            s.Host.SetDate("DpFechaFin", DateTime.Today.AddDays(2));
            s.Host.Type("EntryCorreo", "ana@demo.example");
            s.Host.Tap("SwitchEstacionamiento");
            s.Host.Choose("Seleccione una area.", "Alberca");
            s.Host.Tap("GUARDAR PASE");

            Assert.Contains("Se te descontaran 2 pases", s.Host.Dialog.Message);
            // The confirmation states how many passes are available before saving. That number is
            // parsed so the later count can be checked as that number minus 2.
            int antes = int.Parse(Regex.Match(s.Host.Dialog.Message, @"cuentas con (\d+)").Groups[1].Value);
            s.Host.Answer("Sí");
            s.Host.Answer("OK");

            Assert.IsType<PaseInvitadoListPage>(s.Host.CurrentPage);
            // A list row reads "full name | start - end" with dd/MM/yyyy dates.
            Assert.Contains("Ana Ruiz Paz | " + DateTime.Today.AddDays(1).ToString("dd/MM/yyyy") + " - " + DateTime.Today.AddDays(2).ToString("dd/MM/yyyy"), s.Page);
            var pase = Pase(s, "Ana Ruiz Paz");
            // The stored pass type is 148. The key IdTipoPaseInvitadoo is read exactly as it is
            // spelled in the store.
            Assert.Equal(148, (int)pase["IdTipoPaseInvitadoo"]);
            Assert.Equal(1, (int)pase["IdAreaDestino"]);
            Assert.Equal("ana@demo.example", (string)pase["Correo"]);

            s.Host.Tap("pases disponibles");
            // For example, if 10 were available before, the dialog now ends with 8.
            Assert.EndsWith("NÚMERO DE PASES DISPONIBLES: " + (antes - 2), s.Host.Dialog.Message);
            Assert.Empty(s.Host.Errors);
        }

        // A pass with no guest name is not sent.
        [Fact]
        public void GuestPassWithoutANameShowsItsAlert()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPaseInvitado");
            s.Host.Tap("Nuevo");
            s.Host.Tap("GUARDAR PASE");

            Assert.Equal("Ingrese el nombre del invitado.", s.Host.Dialog.Message);
            // The three seeded passes are unchanged.
            lock (s.Store) Assert.Equal(3, s.Store.All("PasesInvitado").Count());
        }

        // With no passes left the app says so (a new one would have a cost) and, declined, nothing is stored.
        [Fact]
        public void WithNoPassesLeftTheAppSaysSo()
        {
            using var s = new AppSession();
            // The limit is changed before login, so the first count the app shows already reflects
            // it.
            lock (s.Store) s.Store.Find("Zonas", "IdZona", 1)["LimitePasesInvitados"] = 0;
            s.Login();
            s.Host.Tap("GridPaseInvitado");
            s.Host.Tap("pases disponibles");
            Assert.EndsWith("NÚMERO DE PASES DISPONIBLES: 0", s.Host.Dialog.Message);
            s.Host.Answer(null);
            NuevoPase(s, "Eva", "Gil", "Mora");
            s.Host.Tap("GUARDAR PASE");

            Assert.Equal("Confirmación", s.Host.Dialog.Title);
            Assert.StartsWith("No cuentas con pases disponibles.", s.Host.Dialog.Message);
            s.Host.Answer("No");
            // Declining the cost confirmation stores nothing and leaves the form open.
            Assert.Null(Pase(s, "Eva Gil Mora"));
            Assert.IsType<NuevoPaseInvitadoPage>(s.Host.CurrentPage);
        }

        // The last pass left may be used.
        [Fact]
        public void TheLastPassLeftCanBeUsed()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPaseInvitado");
            s.Host.Tap("pases disponibles");
            // Reads how many passes remain before the limit is adjusted.
            int restantes = int.Parse(Regex.Match(s.Host.Dialog.Message, @"DISPONIBLES: (\d+)").Groups[1].Value);
            s.Host.Answer(null);
            // Lowers the limit so exactly one pass remains. For example, a limit of 10 with 4 left
            // becomes 10 − 4 + 1 = 7, leaving 1.
            lock (s.Store) s.Store.Find("Zonas", "IdZona", 1)["LimitePasesInvitados"] = (int)s.Store.Find("Zonas", "IdZona", 1)["LimitePasesInvitados"] - restantes + 1;
            NuevoPase(s, "Eva", "Gil", "Mora");
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(1));
            // The same start and end date counts as one day, so one pass is deducted and 0 remain.
            s.Host.SetDate("DpFechaFin", DateTime.Today.AddDays(1));
            s.Host.Tap("GUARDAR PASE");

            Assert.Contains("Se te descontaran 1 pases. Al finalizar contarás con 0", s.Host.Dialog.Message);
            s.Host.Answer("Sí");
            s.Host.Answer("OK");
            Assert.NotNull(Pase(s, "Eva Gil Mora"));
        }

        // Open a pass (its QR is its code), share it (text and image), unmark it as favourite, renew an expired one for a range, delete it.
        [Fact]
        public void ResidentManagesHisGuestPasses()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPaseInvitado");
            s.Host.TapListItem(null, 0);

            Assert.IsType<PaseInvitadoPage>(s.Host.CurrentPage);
            Assert.Contains("María González López", s.Page);
            // The first seeded pass shows its stored code as the QR.
            Assert.Equal("DVPASE000001", Qr(s));
            s.Host.Tap("Compartir");
            var compartido = s.Host.Shared.Single();
            Assert.Equal("DradeVo - Pase de invitado", compartido.Title);
            // The shared image's first four bytes must match this fixed header.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, compartido.Image.Take(4));
            s.Host.Tap("FavIcon");
            Assert.Equal("El pase se eliminó de favoritos.", s.Host.Dialog.Message);
            s.Host.Answer("OK");
            // The change is written to the store, not only shown on the page.
            Assert.False((bool)Pase(s, "María González López")["Favorito"]);

            s.Host.Back();
            s.Host.TapListItem(null, 1);
            Assert.Contains("Luis Ortega", s.Page);
            s.Host.Tap("Renovar");
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(1));
            s.Host.SetDate("DpFechaFin", DateTime.Today.AddDays(3));
            s.Host.Tap("RenovarButton");
            s.Host.Answer("Sí");
            Assert.Equal("El pase de invitado fue renovado, no olvides compartirlo.", s.Host.Dialog.Message);
            s.Host.Answer("OK");
            Assert.Contains(DateTime.Today.AddDays(1).ToString("dd/MM/yyyy") + " - " + DateTime.Today.AddDays(3).ToString("dd/MM/yyyy"), s.Page);
            // Renewing issues a new code: the QR no longer shows the seeded value and equals the
            // Hash now stored for the pass.
            Assert.NotEqual("DVPASE000003", Qr(s));
            Assert.Equal((string)Pase(s, "Luis Ortega")["Hash"], Qr(s));

            s.Host.Back();
            // The Eliminar context action on row 1 is followed by a confirmation and an
            // acknowledgement.
            s.Host.ContextAction(null, 1, "Eliminar");
            s.Host.Answer("Sí");
            s.Host.Answer("OK");
            Assert.Null(Pase(s, "Luis Ortega"));
            Assert.DoesNotContain("Luis Ortega", s.Page);
            Assert.Empty(s.Host.Errors);
        }

        // A renewal's start date may move from tomorrow to weeks ahead.
        [Fact]
        public void RenewalStartDateMovesWeeksAhead()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPaseInvitado");
            s.Host.TapListItem(null, 1);
            s.Host.Tap("Renovar");
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(1));
            // Moving the start from day 1 to day 25 is the step under test; the only check is that
            // no error was recorded.
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(25));

            Assert.Empty(s.Host.Errors);
        }

        // Where passes last one day (Bosque Real, mode 144), renewing asks no dates: the pass is for today.
        [Fact]
        public void OneDayPassIsRenewedForToday()
        {
            using var s = new AppSession();
            s.Login(residencial: "Residencial Bosque Real");
            s.Host.Tap("GridPaseInvitado");
            s.Host.TapListItem(null, 1);
            s.Host.Tap("Renovar");
            // Renovar goes straight to a single OK dialog, with no date entry.
            s.Host.Answer("OK");

            Assert.Contains("label: " + DateTime.Today.ToString("dd/MM/yyyy"), s.Page);
            // RenovacionView, which holds the renewal dates, stays hidden.
            Assert.False(s.Host.Run(() => s.Host.CurrentPage.FindByName<Grid>("RenovacionView").IsVisible));
        }

        // A secondary pass (type 149) from its tile: created without destination area, listed and opened.
        [Fact]
        public void ResidentCreatesAndOpensASecondaryPass()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPaseSecundario");
            Assert.Contains("Lista de Pase secundario", s.Page);
            NuevoPase(s, "Pedro", "Soto", "Vega");
            s.Host.Tap("SwitchEstacionamiento");
            // Even with parking switched on, this form shows no destination zone field.
            Assert.DoesNotContain("Zona destino", s.Page);
            s.Host.Tap("GUARDAR PASE");
            // For this pass type the only dialog is titled "Pase no descontable", with no cost
            // confirmation before it.
            Assert.Equal("Pase no descontable", s.Host.Dialog.Title);
            s.Host.Answer("OK");

            var pase = Pase(s, "Pedro Soto Vega");
            Assert.Equal(149, (int)pase["IdTipoPaseInvitadoo"]);
            Assert.True((bool)pase["NecesitaEstacionamiento"]);
            // The new pass is row 1 of the list.
            s.Host.TapListItem(null, 1);
            Assert.Contains("Pase secundario", s.Page);
            Assert.Contains("Pedro Soto Vega", s.Page);
            Assert.Equal((string)pase["Hash"], Qr(s));
        }

        // A pass the server refuses keeps the name as typed, so once the date is mended it is stored once.
        [Fact]
        public void RefusedPassSavedAgainKeepsTheGuestsName()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPaseSecundario");
            NuevoPase(s, "Eva", "Gil", "Mora");
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(-1));
            s.Host.Tap("GUARDAR PASE");
            // A start date of yesterday is refused with this message, and the form stays open.
            Assert.Equal("La fecha del pase no puede ser anterior a hoy.", s.Host.Dialog.Message);
            s.Host.Answer(null);
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(1));
            s.Host.Tap("GUARDAR PASE");
            s.Host.Answer(null);

            // The pass is found under the full name first typed, so the refused save left the name
            // entries as they were.
            Assert.NotNull(Pase(s, "Eva Gil Mora"));
        }

        // Each exit code (for me, Uber/taxi, guest drop-off) shows a code the server issued; when it runs out the page closes.
        [Fact]
        public void ExitCodesShowTheServersCodeAndCloseWhenTheyExpire()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPaseSalida");
            // Each tuple is (row index, list name, expected Tipo). The lists are named "0" and
            // "1".
            foreach (var (item, lista, tipo) in new[] { (0, "0", "ParaMi"), (0, "1", "Uber"), (1, "1", "Invitado") })
            {
                s.Host.TapListItem(lista, item);
                JObject codigo;
                // The last Codigos record is the code issued by the tap just made.
                lock (s.Store) codigo = s.Store.All("Codigos").Last();
                Assert.Equal(tipo, (string)codigo["Tipo"]);
                Assert.Equal((string)codigo["Hash"], Qr(s));
                s.Host.Back();
            }

            s.Host.TapListItem("0", 0);
            // The page counts two minutes down; its view model then raises Close, as here.
            s.Host.Run(() => ((VellaroViewModelBase)s.Host.CurrentPage.BindingContext).RaisePropertyChanged("Close"));
            // Raising Close directly skips the two-minute countdown. The page answers with the
            // expiry alert and returns to the exit code list.
            Assert.Equal("El código ha caducado.", s.Host.Dialog.Message);
            Assert.IsType<PaseSalidaPage>(s.Host.CurrentPage);
        }

        // Permission 31 alone shows the code for me.
        [Fact]
        public void ExitCodeForMeShowsWithItsPermissionAlone()
        {
            using var s = new AppSession();
            // Permisos is a "|"-separated list. With only these three permissions, row 0 still
            // issues a ParaMi code.
            lock (s.Store) s.Store.Find("Usuarios", "IdUser", 1)["Permisos"] = "1|6|31";
            s.Login();
            s.Host.Tap("GridPaseSalida");
            s.Host.TapListItem(null, 0);
            lock (s.Store) Assert.Equal("ParaMi", (string)s.Store.All("Codigos").Last()["Tipo"]);
        }

        // CodigoAccesoPage, which nothing opens, shows a code the server issued when pushed.
        [Fact]
        public void AccessCodePageShowsAServerCodeWhenPushed()
        {
            using var s = new AppSession();
            s.Login();
            // The page is pushed by hand onto the current navigation stack.
            s.Host.Run(() => s.Host.CurrentPage.Navigation.PushAsync(new CodigoAccesoPage()));

            Assert.IsType<CodigoAccesoPage>(s.Host.CurrentPage);
            // Single requires that opening the page issued exactly one code, and the QR must show
            // its Hash.
            lock (s.Store) Assert.Equal((string)s.Store.All("Codigos").Single()["Hash"], Qr(s));
        }
    }
}
