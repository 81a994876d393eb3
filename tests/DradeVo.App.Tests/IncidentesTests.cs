/*
 * Drives the incident, incident chat, suggestion and hidden-defect claim screens through an
 * AppSession host by tapping, typing and answering dialogs. It then checks both what the pages
 * show and what the Store holds. Each test builds its own session, logs in and starts from a home
 * tile. Photo picks are served from CrossMedia.HostPhotoPath, which must be set before the tap and
 * answer that open the picker. Every Store read or write is done under lock (s.Store). Work the
 * app finishes asynchronously is awaited with Until, which keeps pumping the host until a
 * condition holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DradeVo.Api;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using DradeVo.App.Views;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using Plugin.Media;
using Xamarin.Forms;
using Xunit;

namespace DradeVo.App.Tests
{
    /// <summary>Incidents and their chat, suggestions and hidden-defect claims.</summary>
    public class IncidentesTests
    {
        /// <summary>A 1x1 PNG the camera/gallery stand-in returns.</summary>
        internal static string Foto()
        {
            // Each call overwrites the same temp path with identical bytes, so calling it
            // repeatedly is harmless and always returns the same path.
            string path = Path.Combine(Path.GetTempPath(), "dradevo-test-foto.png");
            File.WriteAllBytes(path, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            return path;
        }

        /// <summary>Picks the photo (the test PNG) and then a second, other one from the gallery; answers the first one's bytes.</summary>
        static byte[] DosFotos(AppSession s)
        {
            // The first pick is the real image. The second is three arbitrary bytes, so the two
            // uploaded files differ and TieneDosFotos can tell which one became the main Foto.
            string primera = Foto();
            // HostPhotoPath is read when the picker answers, so it is switched before each
            // tap-and-answer pair, not once for both.
            CrossMedia.HostPhotoPath = primera;
            s.Host.Tap("ImagenIncidente");
            s.Host.Answer("Galería");
            string otra = Path.Combine(Path.GetTempPath(), "dradevo-test-foto2.png");
            // A different file and path for the second pick, so its bytes cannot be confused with
            // the first.
            File.WriteAllBytes(otra, new byte[] { 1, 2, 3 });
            CrossMedia.HostPhotoPath = otra;
            s.Host.Tap("AGREGAR OTRA FOTO");
            s.Host.Answer("Galería");
            // The bytes are read back from disk, so the later comparison is against exactly what
            // the picker delivered.
            return File.ReadAllBytes(primera);
        }

        /// <summary>The stored incident's photos are the two picked, the first one first.</summary>
        static void TieneDosFotos(AppSession s, JObject incidente, byte[] primera)
        {
            // Fotos lists every uploaded picture. Foto is a URL whose last path segment is the
            // stored file name, which File_ looks up so its bytes can be compared with the first
            // pick.
            Assert.Equal(2, ((JArray)incidente["Fotos"]).Count);
            lock (s.Store) Assert.Equal(primera, s.Store.File_(((string)incidente["Foto"]).Split('/').Last()));
        }

        /// <summary>Pumps until the condition holds (work the app queued with delays).</summary>
        internal static void Until(AppSession s, Func<bool> ok)
        {
            // The condition is checked before any sleep, so one that already holds costs nothing.
            // Otherwise the loop runs up to 100 rounds of a 50 ms sleep plus a pump, roughly five
            // seconds.
            for (int i = 0; i < 100 && !s.Host.Run(ok); i++)
            {
                Thread.Sleep(50);
                s.Host.Pump();
            }
            // The condition is evaluated once more after the loop, so a timeout fails the test
            // here instead of returning silently.
            Assert.True(s.Host.Run(ok));
        }

        static JObject Incidente(AppSession s, long id)
        {
            // Looks the incident up by IdIncidente in the Incidentes collection, under the store's
            // lock like every other access.
            lock (s.Store) return s.Store.Find("Incidentes", "IdIncidente", id);
        }

        // Report an incident with zone, area, description and photo; it is listed; its detail opens and a rating is kept.
        [Fact]
        public void ResidentReportsAnIncidentAndRatesAnAttendedOne()
        {
            using var s = new AppSession();
            s.Login();
            // This path is replaced inside DosFotos before each pick.
            CrossMedia.HostPhotoPath = Foto();
            s.Host.Tap("GridIncidentes");
            s.Host.Tap("NUEVO INCIDENTE");
            s.Host.Choose("ZonasPicker", "Casa Club");
            s.Host.Choose("AreasPicker", "Alberca");
            s.Host.Type("EntryDescripcion", "Se rompió la escalera de la alberca");
            var primera = DosFotos(s);
            s.Host.Tap("GUARDAR INCIDENTE");
            // The success dialog must be dismissed before the page checks that follow.
            Assert.Contains("se reportó exitosamente", s.Host.Dialog.Message);
            s.Host.Answer(null);

            Assert.IsType<IncidentesPage>(s.Host.CurrentPage);
            // The store starts with three incidents and the new one gets id 4. This resident's
            // list then shows three rows, so one seeded incident is not listed for them.
            Assert.Contains("list LvIncidentes: 3 items", s.Page);
            var nuevo = Incidente(s, 4);
            Assert.Equal("Se rompió la escalera de la alberca", (string)nuevo["Descripcion"]);
            // Choosing the area "Alberca" is stored as IdArea 1.
            Assert.Equal(1L, (long)nuevo["IdArea"]);
            // The photo URL is rooted at the session's API address, trimmed of any trailing slash,
            // followed by /files/.
            Assert.StartsWith(s.Api.TrimEnd('/') + "/files/", (string)nuevo["Foto"]);
            TieneDosFotos(s, nuevo, primera);

            // the attended incident (folio 1, last in the list) is rated 4 stars from its detail
            s.Host.TapListItem("LvIncidentes", 2);
            Assert.IsType<IncidentePage>(s.Host.CurrentPage);
            Assert.Contains("Se cambió la lámpara", s.Page);
            s.Host.Tap("StarFour");
            s.Host.Tap("CalificarButton");
            // Four stars are stored as 8, two per star (4 × 2). The store is read right after the
            // tap, while the view model is polled below because its copy updates later.
            Assert.Equal(8L, (long)Incidente(s, 1)["Calificacion"]);   // RatingView counts two a star
            var vm = (IncidenteViewModel)s.Host.Run(() => s.Host.CurrentPage.BindingContext);
            // AllowCalificar turning false shows the detail no longer offers a rating once one is
            // kept.
            Until(s, () => vm.Incidente.Calificacion == 8 && !vm.Incidente.AllowCalificar);
            Assert.Empty(s.Host.Errors);
        }

        // The chat sends a text and an image; a message of the administration appears; older messages page in.
        [Fact]
        public void IncidentChatSendsTextAndImageAndPagesOlderMessages()
        {
            using var s = new AppSession();
            s.Login();
            // Adds 25 administration messages for incident 1, dated two days ago plus i minutes,
            // so "Aviso 25" is the newest of them and the chat has more than one page.
            lock (s.Store)
                for (int i = 1; i <= 25; i++)
                    s.Store.Add("IncidenteChat", "Id", new JObject
                    {
                        ["IdIncidente"] = 1, ["IdUser"] = 0, ["Mensaje"] = "Aviso " + i, ["TipoEnvio"] = 2, ["UsuarioAdmin"] = "Administración",
                        ["Activo"] = true, ["Leido"] = false, ["Fecha"] = Store.Iso(DateTime.Today.AddDays(-2).AddMinutes(i))
                    });
            s.Host.Tap("GridIncidentes");
            s.Host.TapListItem("LvIncidentes", 1);
            s.Host.Tap("chatButton");
            var page = (IncidenteChatPage)s.Host.CurrentPage;
            var vm = (IncidenteChatViewModel)s.Host.Run(() => page.BindingContext);
            Until(s, () => !vm.IsLoading);
            // The first load brings 20 messages in ascending date order, so the newest added one
            // is last.
            Assert.Equal(20, vm.Mensajes.Count);
            Assert.Equal("Aviso 25", vm.Mensajes.Last().Mensaje);

            // the first message shows, and on scrolling back to it the older ones come in before it
            s.Host.Run(() =>
            {
                // Raising appearing on the first cell is what makes the chat fetch older messages.
                // It is raised twice, and the count must still settle at 28, so a repeated
                // appearance does not add a page twice.
                var lv = page.FindByName<ListView>("ListViewMensajes");
                var first = ((ITemplatedItemsView<Cell>)lv).TemplatedItems[0];
                lv.SendCellAppearing(first);
                lv.SendCellAppearing(first);
            });
            // 20 + 8 = 28. The older messages are inserted before the loaded ones, so the oldest
            // now sits first.
            Until(s, () => vm.Mensajes.Count == 28 && !vm.IsLoading);
            Assert.Equal("¿Cuándo la cambian?", vm.Mensajes.First().Mensaje);

            // The entry is found by its placeholder text.
            s.Host.Type("Escriba un mensaje...", "¿Ya quedó?");
            s.Host.Tap("SendButton");
            CrossMedia.HostPhotoPath = Foto();
            s.Host.Tap("btnImagen");
            s.Host.Answer("Galería");
            // The text and the image each add one message (28 → 30) in the order sent, so the text
            // is at index 28 and the image at 29.
            Until(s, () => vm.Mensajes.Count == 30);
            Assert.Equal("¿Ya quedó?", vm.Mensajes[28].Mensaje);
            Assert.True(vm.Mensajes[29].ShowImage);

            // the administration answers; the push hands its message to the open chat
            long id;
            // Add returns the stored record with its assigned Id, which the push below refers to.
            lock (s.Store)
                id = (long)s.Store.Add("IncidenteChat", "Id", new JObject
                {
                    ["IdIncidente"] = 1, ["IdUser"] = 0, ["Mensaje"] = "Mañana temprano", ["TipoEnvio"] = 2, ["UsuarioAdmin"] = "Administración",
                    ["Activo"] = true, ["Leido"] = false, ["Fecha"] = Store.Iso(DateTime.Now)
                })["Id"];
            // Update is given only Id and IdIncidente. The page must fetch the message itself,
            // which is why the row is added to the store first.
            s.Host.Run(() => page.Update(new IncidenteChat { Id = id, IdIncidente = 1 }));
            // The fetched message is appended: 30 → 31.
            Until(s, () => vm.Mensajes.Count == 31);
            Assert.Contains("Mañana temprano", s.Page);
            Assert.Empty(s.Host.Errors);
        }

        // An incident without an area is not sent.
        [Fact]
        public void IncidentWithoutAreaShowsItsAlert()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridIncidentes");
            s.Host.Tap("NUEVO INCIDENTE");
            s.Host.Choose("ZonasPicker", "Casa Club");
            s.Host.Type("EntryDescripcion", "Fuga");
            // Zone and description are filled but no area is chosen.
            s.Host.Tap("GUARDAR INCIDENTE");

            Assert.Equal("Seleccione el área del incidente.", s.Host.Dialog.Message);
            // The store still holds the three seeded incidents, so validation stopped the save
            // before anything was stored.
            lock (s.Store) Assert.Equal(3, s.Store.All("Incidentes").Count());
        }

        // The guard reports a security incident with the GPS position; it is listed.
        [Fact]
        public void GuardReportsASecurityIncidentWithItsPosition()
        {
            using var s = new AppSession();
            s.Login("guardia@demo.example", "Guardia123");
            // The position is set before the form opens, and the stored coordinates are compared
            // to three decimals.
            CrossGeolocator.HostLatitude = 20.675;
            CrossGeolocator.HostLongitude = -103.346;
            s.Host.Tap("GridIncidentes");
            s.Host.Tap("NUEVO INCIDENTE");
            // For this login, NUEVO INCIDENTE opens the security form instead of the resident one.
            Assert.IsType<NuevoIncidenteSeguridadPage>(s.Host.CurrentPage);
            s.Host.Choose("ZonasPicker", "Casa Club");
            s.Host.Type("EntryDescripcion", "Puerta del acceso abierta");
            var primera = DosFotos(s);
            s.Host.Tap("GUARDAR INCIDENTE");
            s.Host.Answer(null);

            // The guard's list shows the new incident and one seeded one.
            Assert.Contains("list LvIncidentes: 2 items", s.Page);
            var nuevo = Incidente(s, 4);
            Assert.Equal(20.675, (double)nuevo["Latitud"], 3);
            Assert.Equal(-103.346, (double)nuevo["Longitud"], 3);
            // Incidents saved from this form carry Seguridad = true.
            Assert.True((bool)nuevo["Seguridad"]);
            TieneDosFotos(s, nuevo, primera);
        }

        // The guard's zones all have a parent, so none is chosen at first: saving asks for one.
        [Fact]
        public void SecurityIncidentWithoutZoneAsksForOne()
        {
            using var s = new AppSession();
            s.Login("guardia@demo.example", "Guardia123");
            s.Host.Tap("GridIncidentes");
            s.Host.Tap("NUEVO INCIDENTE");
            // No zone is chosen, only a description.
            s.Host.Type("EntryDescripcion", "Puerta del acceso abierta");
            s.Host.Tap("GUARDAR INCIDENTE");

            // Dialog? keeps a missing dialog from throwing, so the assertion itself reports the
            // miss.
            Assert.Equal("Seleccione una zona", s.Host.Dialog?.Message);
            Assert.Empty(s.Host.Errors);
            // Nothing was stored: the count is still the three seeded incidents.
            lock (s.Store) Assert.Equal(3, s.Store.All("Incidentes").Count());
        }

        // A suggestion with its text and photo is stored on the server.
        [Fact]
        public void ResidentSendsASuggestion()
        {
            using var s = new AppSession();
            s.Login();
            CrossMedia.HostPhotoPath = Foto();
            s.Host.Tap("GridSugerencias");
            s.Host.Type("EntryDescripcion", "Más bancas en el jardín");
            s.Host.Tap("Camara");
            // "Camara" opens a source choice, and the "Galería" answer returns the file at
            // HostPhotoPath.
            s.Host.Answer("Galería");
            s.Host.Tap("GUARDAR SUGERENCIA");
            s.Host.Answer(null);

            lock (s.Store)
            {
                var sug = s.Store.All("Sugerencias").Single();
                Assert.Equal("Más bancas en el jardín", (string)sug["Descripcion"]);
                // No zone is picked on this form, yet the stored suggestion has IdZona 1.
                Assert.Equal(1L, (long)sug["IdZona"]);
                Assert.NotNull((string)sug["Foto"]);
            }
            // After the confirmation is dismissed, the suggestion page is no longer on top.
            Assert.IsNotType<SugerenciaPage>(s.Host.CurrentPage);
        }

        // A claim with house part and fault from the catalogue, description and photo is listed; without a fault it is refused.
        [Fact]
        public void ResidentFilesAClaim()
        {
            using var s = new AppSession();
            s.Login();
            CrossMedia.HostPhotoPath = Foto();
            s.Host.Tap("GridVicios");
            s.Host.Tap("Nueva garantía");
            s.Host.Choose("ZonasPicker", "Baño");
            s.Host.Type("EntryDescripcion", "Gotea la regadera");
            s.Host.Tap("GUARDAR GARANTÍA");
            // Without a fault chosen, the alert mentions "falla" in any letter case, and nothing
            // is listed yet.
            Assert.Contains("falla", s.Host.Dialog.Message, StringComparison.OrdinalIgnoreCase);
            s.Host.Answer(null);

            // The house part chosen before the refusal is kept, so only the fault is added here.
            s.Host.Choose("AreasPicker", "Plomería");
            s.Host.Tap("Camara");
            s.Host.Answer("Cámara");
            s.Host.Tap("GUARDAR GARANTÍA");
            s.Host.Answer(null);

            // One seeded claim plus the new one, which is stored with IdIncidente 2.
            Assert.Contains("list LvViciosOcultos: 2 items", s.Page);
            Assert.Contains("Plomería", s.Page);
            lock (s.Store)
            {
                var v = s.Store.Find("ViciosOcultos", "IdIncidente", 2);
                // ZonaCasa holds the house part as its label text.
                Assert.Equal("Baño", (string)v["ZonaCasa"]);
                Assert.NotNull((string)v["Foto"]);
            }
        }

        // Accept the proposed appointment, reply to the administration, close with a rating; all show on reopening.
        [Fact]
        public void ResidentFollowsAndClosesAClaim()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridVicios");
            s.Host.TapListItem("LvViciosOcultos", 0);
            // Accepting the proposed appointment goes through three dialogs: the choice, a yes
            // confirmation, then an acknowledgement.
            s.Host.Tap("Contestar propuesta de cita");
            s.Host.Answer("Aceptar");
            s.Host.Answer("Sí");
            s.Host.Answer(null);
            s.Host.Tap("Contestar");
            s.Host.Type("MensajeEditor", "El martes estoy en casa");
            // Sending the reply also asks for confirmation and then acknowledges.
            s.Host.Tap("GuardarMensajeButton");
            s.Host.Answer("Sí");
            s.Host.Answer(null);
            s.Host.Tap("Cerrar garantía");
            s.Host.Tap("StarFive");
            s.Host.Type("Observaciones", "Quedó bien");
            s.Host.Tap("Aceptar");
            // Closing with a rating leaves the claim page on top.
            Assert.IsType<VicioOcultoPage>(s.Host.CurrentPage);

            // The checks below are made on a freshly reopened claim page.
            s.Host.Back();
            s.Host.TapListItem("LvViciosOcultos", 0);
            var page = s.Page;
            Assert.Contains("Aceptada", page);
            Assert.Contains("El martes estoy en casa", page);
            Assert.Contains("Quedó bien", page);
            Assert.Contains("Cerrado", page);
            var vm = (VicioViewModel)s.Host.Run(() => s.Host.CurrentPage.BindingContext);
            // Five stars are kept as 10, two per star, as with incidents.
            Assert.Equal(10, vm.Incidente.Calificacion);
            // Once the proposal is answered, ShowPropuesta stays false.
            Assert.False(vm.Incidente.ShowPropuesta);
            Assert.Empty(s.Host.Errors);
        }
    }
}
