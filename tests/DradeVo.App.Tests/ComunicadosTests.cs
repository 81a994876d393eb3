/*
 * Exercises announcements, fines, assemblies, directories, documents and the information pages
 * through AppSession and FormsHost. The checks cover page text, dialogs, opened URIs and view
 * models. Descendants and RowAppears let the paging tests find a ListView and raise the appearing
 * event a scroll would, which is what makes the app request its next page. SeededApi starts a
 * second API from seed.json with extra rows and points the app at it. Tests that use it build
 * AppSession with start false, create the SeededApi, and only then call Start. That order lets the
 * app's first requests reach the enlarged data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DradeVo.Api;
using DradeVo.App.Constants;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using DradeVo.App.Views;
using DradeVo.Host;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace DradeVo.App.Tests
{
    /// <summary>Announcements, fines, assemblies, directories, documents and the information pages.</summary>
    public class ComunicadosTests
    {
        /// <summary>
        /// Yields the children of e depth-first but not e itself, unlike the AreasTests helper.
        /// </summary>
        internal static IEnumerable<Element> Descendants(Element e)
        {
            foreach (var c in ((IElementController)e).LogicalChildren)
            {
                yield return c;
                foreach (var d in Descendants(c)) yield return d;
            }
        }

        /// <summary>The cell of a list row as the platform shows it (raises the row's appearing, as a scroll does).</summary>
        internal static void RowAppears(FormsHost host, ListView list, int index) =>
            host.Run(() =>
            {
                // TemplatedItems[index] gives the cell for that row. Raising the list's
                // cell-appearing and then the cell's own Appearing, inside Host.Run, imitates what
                // the platform does when the row scrolls into view.
                var cell = ((ITemplatedItemsView<Cell>)list).TemplatedItems[index];
                ((IListViewController)list).SendCellAppearing(cell);
                cell.SendAppearing();
            });

        /// <summary>The seeded API with more rows added to one collection, and the app pointed at it.</summary>
        internal sealed class SeededApi : IDisposable
        {
            readonly Microsoft.AspNetCore.Builder.WebApplication _server;
            readonly string _path;

            /// <summary>
            /// Reads seed.json from the test output folder, appends count rows made by row(i) to
            /// the named collection, and writes the result to a unique temp file. The collection
            /// must be a JSON array, because it is cast to JArray. The server starts on loopback
            /// port 0, so a free port is picked, and PointAt then replaces the address the session
            /// set.
            /// </summary>
            public SeededApi(string collection, Func<int, JObject> row, int count)
            {
                var seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
                var rows = (JArray)seed[collection];
                for (int i = 0; i < count; i++) rows.Add(row(i));
                _path = Path.Combine(Path.GetTempPath(), "dradevo-seed-" + Guid.NewGuid().ToString("N") + ".json");
                File.WriteAllText(_path, seed.ToString());
                _server = ApiServer.StartAsync("http://127.0.0.1:0", _path).GetAwaiter().GetResult();
                FormsHost.PointAt(_server.Urls.First());
            }

            public void Dispose()
            {
                // An already-cancelled token ends the stop without waiting on open connections;
                // the temp seed file is deleted afterwards.
                _server.StopAsync(new CancellationToken(true)).GetAwaiter().GetResult();
                File.Delete(_path);
            }
        }

        // The emergency tile dials the residential's number; a residential without one keeps no other's.
        [Fact]
        public void EmergencyTileDialsTheResidentialNumber()
        {
            using var s = new AppSession();
            // Clears the emergency phone of zone 2 before Login, so the app sees the residential
            // with no number.
            lock (s.Store) s.Store.Find("Zonas", "IdZona", 2)["TelefonoEmergencia"] = null;
            s.Login();
            s.Host.Tap("GridEmergencia");

            Assert.Contains(new Uri("tel:5550001111"), s.Host.OpenedUris);
            s.Host.SwitchTab("Perfil");
            // Row 1 of the profile list, confirmed with "Sí", moves the session to the other
            // residential, whose phone was cleared.
            s.Host.TapListItem(null, 1);
            s.Host.Answer("Sí");
            s.Host.Tap("GridEmergencia");
            // The last URI is a bare "tel:", so the first residential's number did not carry over.
            Assert.Equal("tel:", s.Host.OpenedUris.Last().ToString());
        }

        // The newsletter tile opens the residential's newsletter in WebViewPage.
        [Fact]
        public void NewsletterTileOpensTheNewsletter()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridNewsletter2");

            Assert.IsType<WebViewPage>(s.Host.CurrentPage);
            Assert.Contains("web WebViewView: https://files.example/demo/newsletter.html", s.Page);
        }

        // A residential without a newsletter address shows the alert and opens nothing.
        [Fact]
        public void NewsletterWithoutAddressShowsTheAlert()
        {
            using var s = new AppSession();
            s.Login();
            // Set after Login, so it replaces whatever address Login stored before the tile is
            // tapped.
            Settings.Newsletter = "";
            s.Host.Tap("GridNewsletter2");

            Assert.Equal("alert", s.Host.Dialog.Kind);
            // The alert shows while PrincipalPage stays current, so no page was pushed.
            Assert.IsType<PrincipalPage>(s.Host.CurrentPage);
        }

        // The blog tile opens the back-office blog of the residential.
        [Fact]
        public void BlogTileOpensTheResidentialBlog()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridBlog");

            Assert.Contains("/Blog/Index/1", s.Page);
        }

        // The announcements tab pages in as the last row appears; a deleted one is gone for good.
        [Fact]
        public void AnnouncementsPageInAsTheyScrollAndOneIsDeleted()
        {
            using var s = new AppSession(start: false);
            // Twelve extra zone 1 announcements with ids 100 to 111 are added to the seed before
            // the app starts.
            using var api = new SeededApi("Comunicados", i => new JObject
            {
                ["IdNotificacion"] = 100 + i, ["IdZona"] = 1, ["IdUser"] = null, ["Titulo"] = "Aviso " + i,
                ["Descripcion"] = "Aviso general", ["Fecha"] = "today-20", ["IsMulta"] = false, ["Contestar"] = false, ["Images"] = new JArray()
            }, 12);
            s.Start();
            s.Login();
            s.Host.SwitchTab("Comunicados");
            var page = (ComunicadosPage)s.Host.CurrentPage;
            var vm = (ComunicadosViewModel)page.BindingContext;
            var list = Descendants(page).OfType<ListView>().Single();
            // The tab shows a first page of ten announcements.
            Assert.Equal(10, vm.Comunicados.Count);

            RowAppears(s.Host, list, 9);
            // Row 9 is the last of the first page, and its appearing loads the next page, giving
            // 15 rows in all.
            Assert.Equal(15, vm.Comunicados.Count);

            // The id is passed as a long; the deletion is then confirmed with "OK".
            s.Host.Run(() => vm.EliminarCommand.Execute(100L));
            s.Host.Answer("OK");
            Assert.DoesNotContain(vm.Comunicados, c => c.IdNotificacion == 100);
            // BuscaCommand reloads from the first page. Raising row 9 again brings the count to
            // 14, so the deleted announcement is no longer returned by the server.
            s.Host.Run(() => vm.BuscaCommand.Execute(null));
            RowAppears(s.Host, list, 9);
            Assert.Equal(14, vm.Comunicados.Count);
            Assert.DoesNotContain(vm.Comunicados, c => c.IdNotificacion == 100);
        }

        // An announcement opens with its image, video and documents; the font size changes.
        [Fact]
        public void AnnouncementOpensWithItsVideoDocumentsAndFontSize()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridComunicados");
            // A null list name taps the page's one list; row 1 is the assembly announcement.
            s.Host.TapListItem(null, 1);
            Assert.Contains("label LblTitulo: Asamblea ordinaria", s.Page);

            s.Host.Tap("Adjunto1");
            s.Host.Tap("Adjunto2");
            s.Host.Tap("ImagePlay");
            s.Host.Tap("FontBig");

            Assert.Contains(new Uri("https://files.example/demo/convocatoria.pdf"), s.Host.OpenedUris);
            Assert.Contains(new Uri("https://files.example/demo/presupuesto.pdf"), s.Host.OpenedUris);
            Assert.Contains(new Uri("https://files.example/demo/asamblea.mp4"), s.Host.OpenedUris);
            // After FontBig, the title label's size is ComunicadoFontSizes.TituloBig. It is read
            // through Host.Run.
            Assert.Equal(ComunicadoFontSizes.TituloBig, s.Host.Run(() => Descendants(s.Host.CurrentPage).OfType<Label>().First(l => l.Text == "Asamblea ordinaria").FontSize));
        }

        // The appointment proposal is accepted; the answer is kept, so it is not offered again.
        [Fact]
        public void AppointmentProposalAnswerIsKept()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Comunicados");
            s.Host.TapListItem(null, 1);
            s.Host.Tap("Contestar");
            // "Aceptar" is picked from the proposal choices, and "Sí" confirms saving the answer.
            s.Host.Answer("Aceptar");
            s.Host.Answer("Sí");
            Assert.Contains("guardó", s.Host.Dialog.Message);
            s.Host.Answer("OK");
            s.Host.Back();

            s.Host.TapListItem(null, 1);
            // Reopened after Back, the announcement no longer offers Contestar, because the answer
            // was kept.
            Assert.DoesNotContain("Contestar", s.Page);
        }

        // An announcement marked as a fine opens MultaPage with its photos and document.
        [Fact]
        public void FineOpensWithItsPhotosAndDocument()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Comunicados");
            s.Host.TapListItem(null, 2);

            Assert.IsType<MultaPage>(s.Host.CurrentPage);
            Assert.Contains("list CvImages: 2 items", s.Page);
            // The fine amount is shown as currency with a thousands separator.
            Assert.Contains("$1,500.00", s.Page);
            s.Host.Tap("Archivo adjunto");
            Assert.Contains(new Uri("https://files.example/demo/multa.pdf"), s.Host.OpenedUris);
        }

        /// <summary>
        /// Taps the first assembly, its first questionnaire and then the second question, which
        /// leaves ReactivosListPage with that question's answers.
        /// </summary>
        static void OpenSecondQuestion(AppSession s)
        {
            s.Host.Tap("GridAsamblea");
            s.Host.TapListItem(null, 0);
            s.Host.TapListItem(null, 0);
            s.Host.TapListItem(null, 1);
        }

        // Assembly, questionnaire, question, answer and vote; the vote is kept.
        [Fact]
        public void VoteInAnAssemblyIsKept()
        {
            using var s = new AppSession();
            s.Login();
            OpenSecondQuestion(s);
            Assert.IsType<ReactivosListPage>(s.Host.CurrentPage);

            // Row 1 is the answer shown as "No" once the vote is kept.
            s.Host.TapListItem(null, 1);
            s.Host.Tap("Contestar");
            Assert.Contains("guardó", s.Host.Dialog.Message);
            s.Host.Answer("Ok");

            Assert.IsType<PreguntasListPage>(s.Host.CurrentPage);
            Assert.Contains("¿Aprueba la cuota extraordinaria? | Respuesta: No", s.Page);
        }

        // Voting with no answer chosen shows its alert.
        [Fact]
        public void VoteWithoutAnswerShowsTheAlert()
        {
            using var s = new AppSession();
            s.Login();
            OpenSecondQuestion(s);
            // Tapping Contestar with no answer row chosen gives the validation alert.
            s.Host.Tap("Contestar");

            Assert.Equal("Seleccione una respuesta.", s.Host.Dialog.Message);
        }

        // The emergency phones are listed and a tap dials.
        [Fact]
        public void EmergencyPhoneIsDialed()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Más");
            s.Host.Tap("GridDirectorioServicios");
            // This tile opens the emergency phone list, with three seeded rows.
            Assert.Contains("list ListViewTelefonos: 3 items", s.Page);

            s.Host.TapListItem(null, 1);
            Assert.Contains(new Uri("tel:911"), s.Host.OpenedUris);
        }

        // Categories, providers, a provider's call, web and map links.
        [Fact]
        public void ServiceProviderLinksOpen()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Más");
            s.Host.Tap("GridTelefonosEmergencia");
            s.Host.TapListItem(null, 0);
            // Category row 0, then provider row 1, opens the provider checked below.
            s.Host.TapListItem(null, 1);
            Assert.Contains("Plomería Rápida", s.Page);

            // Tel1, the web label and the map link each open a URI, and all three are checked
            // together.
            s.Host.Tap("Tel1");
            s.Host.Tap("LblPaginaWeb");
            s.Host.Tap("Ver en mapa");

            Assert.Contains(new Uri("tel:3311112222"), s.Host.OpenedUris);
            Assert.Contains(new Uri("https://plomeria.example"), s.Host.OpenedUris);
            Assert.Contains(new Uri("http://maps.google.com/?daddr=20.67,-103.35"), s.Host.OpenedUris);
        }

        // Each phone row dials its own number.
        [Fact]
        public void SecondPhoneRowDialsTheSecondNumber()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Más");
            s.Host.Tap("GridTelefonosEmergencia");
            s.Host.TapListItem(null, 0);
            // Provider row 0 is taken here, and its Tel2 is the second phone row.
            s.Host.TapListItem(null, 0);
            s.Host.Tap("Tel2");

            Assert.Equal(new Uri("tel:3322224444"), s.Host.OpenedUris.Last());
        }

        // Providers come ten at a time; the next page loads as the last row appears.
        [Fact]
        public void ProvidersPageInAsTheyScroll()
        {
            using var s = new AppSession(start: false);
            // Adds twelve providers to category 2, lettered A to L, with two-digit phone suffixes.
            using var api = new SeededApi("Servicios", i => new JObject
            {
                ["IdServicio"] = 100 + i, ["IdClasificacion"] = 2, ["Servicio"] = "Electricista " + (char)('A' + i), ["Telefono1"] = "33000000" + i.ToString("00")
            }, 12);
            s.Start();
            s.Login();
            s.Host.SwitchTab("Más");
            s.Host.Tap("GridTelefonosEmergencia");
            // Category row 1 is the one holding the added providers; it opens on a first page of
            // ten.
            s.Host.TapListItem(null, 1);
            var list = Descendants(s.Host.CurrentPage).OfType<ListView>().Single();
            Assert.Contains("list: 10 items", s.Page);

            RowAppears(s.Host, list, 9);
            // After row 9 appears, the list has 13 rows, so the next page added three more.
            Assert.Contains("list: 13 items", s.Page);
        }

        // Civil-protection documents (type 66) open in PdfPage.
        [Fact]
        public void CivilProtectionDocumentOpens()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Más");
            s.Host.Tap("GridDocumentos");
            // Civil-protection documents are reached through the documents tile and list two PDFs.
            s.Host.Tap("GridDocProteccionCivil");
            Assert.Contains("list Documentos: 2 items", s.Page);

            s.Host.TapListItem(null, 0);
            Assert.IsType<PdfPage>(s.Host.CurrentPage);
            Assert.Contains("evacuacion.pdf", s.Page);
        }

        // The security regulations (type 67) open in PdfPage.
        [Fact]
        public void SecurityRegulationOpens()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Más");
            // The security regulations tile sits directly on the Más tab.
            s.Host.Tap("GridReglamentoSeguridad");
            Assert.Contains("list Documentos: 1 items", s.Page);

            s.Host.TapListItem(null, 0);
            Assert.Contains("reglamento_seguridad.pdf", s.Page);
        }

        // The privacy notice of the residential, in the language of the app.
        [Fact]
        public void PrivacyNoticeOpens()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Más");
            s.Host.Tap("GridAvisoPrivacidad");

            // Only the path prefix is checked; the language part follows it.
            Assert.Contains("/documentos/1/aviso_privacidad_", s.Page);
        }

        // About shows the app version; the support mail reaches the host as mailto:.
        [Fact]
        public void AboutShowsVersionAndMailsSupport()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Más");
            s.Host.Tap("GridAcercade");
            // The version label is "v" followed by VersionTracking.CurrentVersion.
            Assert.Contains("label LabelVersion: v" + Xamarin.Essentials.VersionTracking.CurrentVersion, s.Page);

            // The support label reaches the host as a mailto: URI in OpenedUris.
            s.Host.Tap("Soporte");
            Assert.Contains(new Uri("mailto:soporte@vellaro.example"), s.Host.OpenedUris);
        }
    }
}
