using System;
using System.Linq;
using System.Reflection;
using DradeVo.Api;
using DradeVo.App.ViewModel;
using DradeVo.App.Views;
using DradeVo.App.Views.Common;
using Plugin.Media;
using Xamarin.Forms;
using Xunit;
using static DradeVo.App.Tests.IncidentesTests;

namespace DradeVo.App.Tests
{
    /// <summary>Areas and reservations.</summary>
    public class AreasTests
    {
        /// <summary>
        /// Yields the element itself first, then its logical children depth-first. The version in
        /// ComunicadosTests yields only the children. The reservation test uses it to reach the one
        /// Entry that has no placeholder and so cannot be tapped by name.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Element> Descendants(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Descendants));

        // The list shows parents with their children; an area's photo, hours, documents, menu and map.
        [Fact]
        public void ResidentBrowsesAreas()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridAreas");
            // The list text joins a parent area and its child areas with " | ", so this one string
            // checks the nesting as well as the names.
            Assert.Contains("Canchas | Cancha de pádel | Cancha de tenis", s.Page);

            s.Host.Tap("Cancha de pádel");
            Assert.IsType<AreaPage>(s.Host.CurrentPage);
            Assert.Contains("label: Cancha de pádel", s.Page);
            s.Host.Tap("Ver en mapa");
            // Last() is the most recently opened URI, so this checks the map link built from this
            // area's coordinates.
            Assert.Equal("http://maps.google.com/?daddr=20.6736,-103.344", s.Host.OpenedUris.Last().ToString());
            s.Host.Back();

            s.Host.TapListItem("MainList", 0);
            // The expected hours contain no-break spaces inside "a. m." and "p. m.", because that
            // is how the page text renders the times.
            Assert.Contains("07:00 a.\u00a0m. - 09:00 p.\u00a0m.", s.Page);
            s.Host.Tap("headers");
            // Tapping the header image opens it full size in ImagenPage; Back returns to the area.
            Assert.IsType<ImagenPage>(s.Host.CurrentPage);
            s.Host.Back();
            s.Host.Tap("Documentos del área");
            Assert.Contains("https://files.example/demo/reglamento_alberca.pdf", s.Page);
            s.Host.TapListItem("Documentos", 0);
            Assert.IsType<PdfPage>(s.Host.CurrentPage);
            Assert.Contains("reglamento_alberca.pdf", s.Page);
            // These three Backs leave PdfPage, the documents list and the area page, so MainList
            // is on screen again before row 1 is tapped.
            s.Host.Back();
            s.Host.Back();
            s.Host.Back();

            s.Host.TapListItem("MainList", 1);
            s.Host.Tap("VER MENÚ");
            Assert.IsType<WebViewPage>(s.Host.CurrentPage);
            Assert.Contains("url=https://files.example/demo/menu.pdf", s.Page);
            // The walk passes only if the host recorded no error along the way.
            Assert.Empty(s.Host.Errors);
        }

        // An area's slots for a day, with the reservation already made.
        [Fact]
        public void AreaScheduleShowsTheDaysReservations()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridAreas");
            s.Host.Tap("Cancha de pádel");
            s.Host.Tap("Horario");
            Assert.IsType<HorarioAreaPage>(s.Host.CurrentPage);
            // The seeded reservation of this area falls on tomorrow, so the date picker is set to
            // that day.
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(1));

            Assert.Contains("| No disponible | 10:00 a.\u00a0m. - 11:00 a.\u00a0m.", s.Page);
            Assert.Contains("| Disponible | 11:00 a.\u00a0m. - 12:00 p.\u00a0m.", s.Page);
        }

        // A reservation that runs past midnight keeps its late slots taken.
        [Fact]
        public void NightReservationBlocksTheLateSlots()
        {
            using var s = new AppSession();
            var dia = DateTime.Today.AddDays(1);
            // The store is shared with the server's request handling, so it is changed under its
            // lock. The change happens before Login so the app reads the new rows.
            lock (s.Store)
            {
                // Moves the closing time of every schedule row of area 4 to 23:59, so the day has
                // slots late enough to meet the night event. Area 4 is the one reached as "Cancha
                // de pádel", as the reservation test's IdArea check shows.
                foreach (var h in s.Store.All("AreasHorario").Where(h => (long)h["IdArea"] == 4)) h["HoraFin"] = "23:59:00";
                // The event runs from 22:00 on the day to 25 hours after its midnight, that is
                // 01:00 the next day, so it crosses midnight.
                s.Store.Add("Eventos", "IdEvento", new Newtonsoft.Json.Linq.JObject
                {
                    ["IdArea"] = 4, ["IdUser"] = 4, ["Nombre"] = "Torneo nocturno", ["LugaresReserva"] = 1,
                    ["FechaInicio"] = Store.Iso(dia.AddHours(22)), ["FechaFin"] = Store.Iso(dia.AddHours(25))
                });
            }
            s.Login();
            s.Host.Tap("GridAreas");
            s.Host.Tap("Cancha de pádel");
            s.Host.Tap("Horario");
            s.Host.SetDate("DpFecha", dia);

            // The 10:30 p.m. slot overlaps 22:00 to 01:00 and must show as taken, even though the
            // event ends on the following date.
            Assert.Contains("| No disponible | 10:30 p.\u00a0m. - 11:30 p.\u00a0m.", s.Page);
        }

        // Reserve an hour slot of an area with a resource, observations and a photo; no slot or a skipped hour is refused.
        [Fact]
        public void ResidentReservesHourSlotsFromTheArea()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridAreas");
            s.Host.Tap("Cancha de pádel");
            s.Host.Tap("NUEVA RESERVACIÓN");
            var page = (NuevoEventoPage)s.Host.CurrentPage;
            // Saving with no slot chosen raises a validation alert. Answer(null) dismisses it.
            s.Host.Tap("GUARDAR RESERVACIÓN");
            Assert.Equal("Debe seleccionar un horario.", s.Host.Dialog.Message);
            s.Host.Answer(null);

            s.Host.Tap("SELECCIONAR HORARIOS");
            var dia = DateTime.Today.AddDays(1);
            s.Host.SetDate("DpFechaEvento", dia);
            // The schedule view model is read through Host.Run and then polled until loading ends
            // with 15 slots.
            var horario = (HorarioNuevoEventoViewModel)s.Host.Run(() => s.Host.CurrentPage.BindingContext);
            Until(s, () => !horario.IsLoading && horario.Horarios.Count == 15);
            // Index 3 is 10:00, so index 4 is 11:00 and index 6 is 13:00.
            Assert.False(horario.Horarios[3].Disponible);   // 10:00, taken
            Assert.True(horario.Horarios[4].Disponible);
            // Marking 11:00 and 13:00 but not 12:00 leaves a gap, which ESTABLECER HORARIO
            // refuses.
            s.Host.Run(() => { horario.Horarios[4].Ocupado = true; horario.Horarios[6].Ocupado = true; });
            s.Host.Tap("ESTABLECER HORARIO");
            Assert.Equal("No puede saltarse horas en el horario seleccionado.", s.Host.Dialog.Message);
            s.Host.Answer(null);
            // Adding 12:00 makes 11:00 to 14:00 continuous, so the hours are accepted and the same
            // NuevoEventoPage instance comes back.
            s.Host.Run(() => horario.Horarios[5].Ocupado = true);
            s.Host.Tap("ESTABLECER HORARIO");

            Assert.Same(page, s.Host.CurrentPage);
            // The expected text keeps the double space before the end time as the page renders it.
            Assert.Contains("11:00 a.\u00a0m. -  02:00 p.\u00a0m.", s.Page);
            s.Host.Choose("RecursoPicker", "Raquetas y pelotas");
            Assert.Contains("11:00 a.\u00a0m. - 12:00 p.\u00a0m.", s.Page);   // the resource is lent for one hour
            s.Host.Run(() => Descendants(page).OfType<Entry>().Single(e => e.Placeholder == null).Text = "Traer pelotas nuevas");
            CrossMedia.HostPhotoPath = Foto();
            // Calls the page's non-public PickImage handler by reflection, with a null sender.
            // CrossMedia.HostPhotoPath was set first so the pick returns that file.
            s.Host.Run(() => typeof(NuevoEventoPage).GetMethod("PickImage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty }));
            // Pump runs before saving so the picked photo is attached when GUARDAR RESERVACIÓN is
            // tapped.
            s.Host.Pump();
            s.Host.Tap("GUARDAR RESERVACIÓN");
            Assert.Equal("La reservación se guardó exitosamente.", s.Host.Dialog.Message);
            s.Host.Answer(null);

            Assert.IsType<AreaPage>(s.Host.CurrentPage);
            lock (s.Store)
            {
                // In a fresh store the new reservation is expected as IdEvento 3.
                var e = s.Store.Find("Eventos", "IdEvento", 3);
                Assert.Equal(4L, (long)e["IdArea"]);
                Assert.Equal(3L, (long)e["IdRecurso"]);
                // Times are compared as Store.Iso strings of the chosen day plus hours; 11:00 is
                // dia.AddHours(11).
                Assert.Equal(Store.Iso(dia.AddHours(11)), (string)e["FechaInicio"]);
                Assert.Equal(Store.Iso(dia.AddHours(12)), (string)e["FechaFin"]);   // the resource is lent for one hour
                Assert.Equal("Traer pelotas nuevas", (string)e["Descripcion"]);
                Assert.NotNull((string)e["Foto"]);
            }
        }

        // From my reservations, an area whose mode is 151 is reserved for a date range.
        [Fact]
        public void ResidentReservesADateRangeFromHisReservations()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridReservaciones");
            s.Host.Tap("NUEVA RESERVACIÓN");
            s.Host.Choose("ZonasPicker", "Casa Club");
            s.Host.Choose("AreasPicker", "Salón de eventos");
            s.Host.Tap("SELECCIONAR");
            Assert.IsType<FechasNuevoEventoPage>(s.Host.CurrentPage);
            var inicio = DateTime.Today.AddDays(2);
            // Both taps must land in the same month view. Today+2 is used unless the next day
            // starts a new month, in which case the start moves two more days. For example, from
            // the 29th of a 31-day month, inicio would be the 31st, whose next day is the 1st, so
            // inicio becomes the 2nd.
            if (inicio.AddDays(1).Month != inicio.Month) inicio = inicio.AddDays(2);
            // When the start date falls in the next month, the calendar is moved forward one month
            // before days are tapped by number.
            if (inicio.Month != DateTime.Today.Month) s.Host.Tap("btnForward");
            s.Host.Tap(inicio.Day.ToString());
            s.Host.Tap(inicio.AddDays(1).Day.ToString());
            s.Host.Tap("ESTABLECER FECHAS");
            s.Host.Type("Nombre", "Ana López");
            s.Host.Tap("GUARDAR RESERVACIÓN");
            Assert.Equal("La reservación se guardó exitosamente.", s.Host.Dialog.Message);
            s.Host.Answer(null);

            Assert.IsType<ReservacionesListPage>(s.Host.CurrentPage);
            // The list now holds the seeded reservation and the new one.
            Assert.Contains("list LvEventos: 2 items", s.Page);
            lock (s.Store)
            {
                var e = s.Store.Find("Eventos", "IdEvento", 3);
                Assert.Equal(2L, (long)e["IdArea"]);
                // The date range is saved from 10:00 on the first day to 23:00 on the second.
                Assert.Equal(Store.Iso(inicio.AddHours(10)), (string)e["FechaInicio"]);
                Assert.Equal(Store.Iso(inicio.AddDays(1).AddHours(23)), (string)e["FechaFin"]);
                // The name typed in "Nombre" is stored as the first participant of the event.
                Assert.Equal("Ana López", (string)e["Participantes"][0]["Nombre"]);
            }
        }

        // Saving before an area is chosen asks for one.
        [Fact]
        public void ReservationWithoutAnAreaAsksForOne()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridReservaciones");
            s.Host.Tap("NUEVA RESERVACIÓN");
            s.Host.Tap("GUARDAR RESERVACIÓN");

            Assert.Equal("Debe seleccionar un área.", s.Host.Dialog.Message);
            // The missing area is reported by a dialog, with no error recorded by the host.
            Assert.Empty(s.Host.Errors);
        }

        // An area chosen in one zone is dropped when the zone changes.
        [Fact]
        public void ChangingTheZoneDropsTheChosenArea()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridReservaciones");
            s.Host.Tap("NUEVA RESERVACIÓN");
            s.Host.Choose("ZonasPicker", "Casa Club");
            s.Host.Choose("AreasPicker", "Salón de eventos");
            // Changing the zone after an area was chosen clears that area, so SELECCIONAR repeats
            // the missing-area prompt and the page does not move on.
            s.Host.Choose("ZonasPicker", "Privada Olivo");
            s.Host.Tap("SELECCIONAR");

            Assert.Equal("Debe seleccionar un área.", s.Host.Dialog.Message);
            Assert.IsType<NuevoEventoPage>(s.Host.CurrentPage);
        }

        // My reservation is listed (also on EventosPage when pushed), opens and is cancelled.
        [Fact]
        public void ResidentCancelsHisReservation()
        {
            using var s = new AppSession();
            s.Login();
            // EventosPage has no tile in this path, so it is pushed directly onto the current
            // page's navigation inside Host.Run.
            s.Host.Run(() => s.Host.CurrentPage.Navigation.PushAsync(new EventosPage()));
            Assert.Contains("Partido de pádel", s.Page);
            s.Host.Back();

            s.Host.Tap("GridReservaciones");
            Assert.Contains("list LvEventos: 1 items", s.Page);
            s.Host.TapListItem("LvEventos", 0);
            Assert.IsType<EventoPage>(s.Host.CurrentPage);
            Assert.Contains("Raquetas y pelotas", s.Page);
            s.Host.Tap("CANCELAR RESERVACIÓN");
            Assert.Equal("Se ha eliminado con éxito.", s.Host.Dialog.Message);
            s.Host.Answer(null);

            Assert.Contains("list LvEventos: 0 items", s.Page);
            // Checking the store shows the cancellation deleted the event on the server and did
            // not only hide it in the list.
            lock (s.Store) Assert.Null(s.Store.Find("Eventos", "IdEvento", 1));
        }

        // A restaurant tab is opened at an area and the restaurant user finds it in his list.
        [Fact]
        public void ResidentOpensARestaurantTab()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridAreas");
            s.Host.TapListItem("MainList", 1);
            s.Host.Tap("Abrir cuenta");
            // The tab is opened only after the confirmation is answered "Sí".
            s.Host.Answer("Sí");
            Assert.Equal("La cuenta se envió correctamente.", s.Host.Dialog.Message);
            s.Host.Answer(null);

            s.Host.Back();
            s.Host.Back();
            s.Host.SwitchTab("Perfil");
            // Row 5 of the profile list raises a confirmation. It is answered with its own accept
            // button text, and after that the welcome fields are available for the restaurant
            // user's Login.
            s.Host.TapListItem("sampleListView", 5);
            s.Host.Answer(s.Host.Dialog.Accept);
            s.Login("restaurante@demo.example", "Resta123");
            s.Host.Tap("GridListaCuentas");
            // The restaurant user's list counts three tabs, including the one just opened.
            Assert.Contains("list ListViewCuentas: 3 items", s.Page);
            lock (s.Store)
            {
                // The tab just opened is expected as Id 3, with the client and staff user ids
                // checked below.
                var c = s.Store.Find("CuentasSoftRestaurant", "Id", 3);
                Assert.Equal(1L, (long)c["IdUserCliente"]);
                Assert.Equal(3L, (long)c["IdUserStaff"]);
            }
        }
    }
}
