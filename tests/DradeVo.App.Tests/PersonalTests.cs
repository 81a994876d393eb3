/*
 * Drives the resident's staff, pet, object and access-authorisation screens through the session
 * host (tapping, typing, answering dialogs), then checks both the rendered page text and the
 * records left in the session's store. Each test opens its own disposable AppSession, logs in and
 * starts from a home tile. Registro looks a record up by name in the "RegistrosUser" collection,
 * and Foto picks a photo for a button. Tests that pick photos first point CrossMedia.HostPhotoPath
 * at IncidentesTests.Foto(), so the photo buttons have a file to use.
 */
using System;
using System.Linq;
using DradeVo.App.Views;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Xunit;

namespace DradeVo.App.Tests
{
    /// <summary>Domestic staff, pets, objects and access authorisations.</summary>
    public class PersonalTests
    {
        /// <summary>
        /// Returns the first "RegistrosUser" record whose Nombre matches, or null if none does,
        /// which is how the tests confirm a deletion. It enumerates the store inside its lock, as
        /// every store read in these tests does.
        /// </summary>
        static JObject Registro(AppSession s, string nombre)
        {
            lock (s.Store) return s.Store.All("RegistrosUser").FirstOrDefault(r => (string)r["Nombre"] == nombre);
        }

        /// <summary>
        /// Taps the photo button, then answers the source prompt that follows. The prompt answer
        /// defaults to "Galería", and callers can pass "Cámara" instead.
        /// </summary>
        static void Foto(AppSession s, string boton, string origen = "Galería")
        {
            s.Host.Tap(boton);
            s.Host.Answer(origen);
        }

        // Register staff with photo, both sides of the ID, proof of address, notifications and the signed letter; edit it; delete it from the list.
        [Fact]
        public void ResidentRegistersEditsAndDeletesStaff()
        {
            using var s = new AppSession();
            s.Login();
            // Set before any photo button is tapped. The validation test below never picks a photo
            // and does not set it.
            CrossMedia.HostPhotoPath = IncidentesTests.Foto();
            s.Host.Tap("GridPersonal");
            s.Host.Tap("Registrar Personal");
            s.Host.Type("EntryNombre", "Carmen Díaz");
            s.Host.Type("EntryTipo", "Niñera");
            Foto(s, "avatar");
            Foto(s, "BtnIdentificacion", "Cámara");
            Foto(s, "BtnIdentificacionTrasera");
            Foto(s, "BtnDomicilio");
            s.Host.Tap("SwitchRecibir");
            s.Host.Tap("SwitchAcepto");
            // Turning on SwitchAcepto brings up the signed-letter page, and "Aceptar" returns to
            // the form.
            Assert.IsType<CartaResponsivaPage>(s.Host.CurrentPage);
            s.Host.Tap("Aceptar");
            s.Host.Tap("GUARDAR CAMBIOS");
            Assert.Equal("El personal se registró de manera exitosa.", s.Host.Dialog.Message);
            s.Host.Answer("OK");

            // List rows read "name | type | status".
            Assert.Contains("Carmen Díaz | Niñera | Activo", s.Page);
            var carmen = Registro(s, "Carmen Díaz");
            // The object test expects 42 here instead, so this field tells staff records from
            // object records in the store.
            Assert.Equal(40, (int)carmen["IdTipoRegistro"]);
            Assert.True((bool)carmen["NotificacionPersonal"]);
            // Each of the four photo fields must hold a URL under the API's /files/ path.
            Assert.All(new[] { "Foto1", "Foto2", "Foto3", "Foto4" }, f => Assert.StartsWith(s.Api + "/files/", (string)carmen[f]));

            s.Host.TapListItem(null, 0);
            s.Host.Type("EntryTipo", "Cocinera");
            s.Host.Tap("GUARDAR CAMBIOS");
            s.Host.Answer("OK");
            // The edit overwrites the same record: it is still found by its name, with the new
            // Tipo.
            Assert.Equal("Cocinera", (string)Registro(s, "Carmen Díaz")["Tipo"]);

            // Goes back to the list, because the delete action is taken from a list row.
            s.Host.Back();
            s.Host.ContextAction(null, 0, "Eliminar");
            // "Sí" confirms the delete, and "OK" dismisses the result message.
            s.Host.Answer("Sí");
            s.Host.Answer("OK");
            Assert.Null(Registro(s, "Carmen Díaz"));
            Assert.DoesNotContain("Carmen Díaz", s.Page);
            Assert.Empty(s.Host.Errors);
        }

        // Staff with no name, or with no photo, shows its alert and is not sent.
        [Fact]
        public void StaffWithoutNameOrPhotoShowsItsAlert()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPersonal");
            s.Host.Tap("Registrar Personal");
            // Saving an empty form reports the missing name first, so the name is checked before
            // the photo.
            s.Host.Tap("GUARDAR CAMBIOS");
            Assert.Equal("Debe ingresar un nombre.", s.Host.Dialog.Message);
            s.Host.Answer("OK");

            s.Host.Type("EntryNombre", "Carmen Díaz");
            s.Host.Type("EntryTipo", "Niñera");
            s.Host.Tap("GUARDAR CAMBIOS");
            Assert.Equal("Agregue una fotografía del personal.", s.Host.Dialog.Message);
            s.Host.Answer("OK");
            // Neither refused save left a record in the store.
            Assert.Null(Registro(s, "Carmen Díaz"));
        }

        // A staff member's work days and hours are kept and shown again.
        [Fact]
        public void StaffScheduleIsKeptAndShownAgain()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPersonal");
            // Row 1 is the seeded Rosa Martínez, whose stored schedule is checked below.
            s.Host.TapListItem(null, 1);
            s.Host.Tap("ESTABLECER HORARIO");
            // Each tap toggles a switch. The later checks expect Lunes off and Sábado on.
            s.Host.Tap("SwitchTrabajoLunes");
            s.Host.Tap("SwitchTrabajoSabado");
            s.Host.SetTime("TpHoraInicioSabado", new TimeSpan(9, 0, 0));
            s.Host.SetTime("TpHoraFinSabado", new TimeSpan(13, 30, 0));
            s.Host.Tap("GUARDAR CAMBIOS");
            s.Host.Answer("OK");
            s.Host.Back();
            s.Host.Tap("ESTABLECER HORARIO");

            Assert.IsType<ConfiguracionHorarioPage>(s.Host.CurrentPage);
            Assert.Contains("switch SwitchTrabajoLunes: off", s.Page);
            // Carriage returns are stripped so the "\n"-joined expected lines match whatever line
            // endings the page uses.
            Assert.Contains("switch SwitchTrabajoSabado: on\ntime TpHoraInicioSabado: 09:00\nlabel: -\ntime TpHoraFinSabado: 13:30", s.Page.Replace("\r", ""));
            // The server keeps the time as an "HH:mm:ss" string: 13:30 is stored as "13:30:00".
            Assert.Equal("13:30:00", (string)Registro(s, "Rosa Martínez")["HoraFinSabado"]);

            // A shift that ends after midnight is kept as ending at the day's end, and opens again.
            s.Host.SetTime("TpHoraInicioSabado", new TimeSpan(18, 0, 0));
            s.Host.SetTime("TpHoraFinSabado", new TimeSpan(0, 30, 0));
            s.Host.Tap("GUARDAR CAMBIOS");
            s.Host.Answer("OK");
            s.Host.Back();
            s.Host.Tap("ESTABLECER HORARIO");

            Assert.Empty(s.Host.Errors);
            Assert.Contains("time TpHoraInicioSabado: 18:00\nlabel: -\ntime TpHoraFinSabado: 23:59", s.Page.Replace("\r", ""));
        }

        // Suspend a staff member, reactivate her, then remove her for good; the state is kept on the server and shown in the list.
        [Fact]
        public void StaffIsSuspendedReactivatedAndRemoved()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPersonal");
            s.Host.TapListItem(null, 1);
            s.Host.Tap("BAJA TEMPORAL");
            s.Host.Type("EditorMotivo", "Vacaciones");
            s.Host.Tap("GUARDAR CAMBIOS");
            s.Host.Answer("Sí");
            s.Host.Answer("OK");
            s.Host.Back();
            Assert.Contains("Rosa Martínez | Empleada doméstica | Baja temporal", s.Page);
            // Status 2 follows a temporary suspension, and status 3 follows the definitive removal
            // below. The list shows the first and hides the second.
            Assert.Equal(2, (int)Registro(s, "Rosa Martínez")["IdCatEstatusPersonal"]);

            s.Host.TapListItem(null, 1);
            s.Host.Tap("ACTIVAR");
            s.Host.Answer("Sí");
            s.Host.Answer("OK");
            // No Back is needed here, because after activation the list is already shown with the
            // row back to "Activo".
            Assert.Contains("Rosa Martínez | Empleada doméstica | Activo", s.Page);

            s.Host.TapListItem(null, 1);
            s.Host.Tap("BAJA DEFINITIVA");
            s.Host.Type("EditorMotivo", "Renuncia");
            s.Host.Tap("GUARDAR CAMBIOS");
            s.Host.Answer("Sí");
            s.Host.Answer("OK");
            s.Host.Back();
            Assert.Equal(3, (int)Registro(s, "Rosa Martínez")["IdCatEstatusPersonal"]);
            Assert.DoesNotContain("Rosa Martínez", s.Page);
        }

        // A guest pass for a staff member (a provider) from PersonalPage is created and opens in PaseInvitadoPage.
        [Fact]
        public void GuestPassForAStaffMemberOpens()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPersonal");
            s.Host.TapListItem(null, 0);
            s.Host.Tap("Pase de invitado");
            s.Host.SetDate("DpFecha", DateTime.Today);
            // Generating the pass opens PaseInvitadoPage, which names the provider.
            s.Host.Tap("GenerarPaseButton");

            Assert.IsType<PaseInvitadoPage>(s.Host.CurrentPage);
            Assert.Contains("Jardinería Verde", s.Page);
            JObject pase;
            // Last() takes the newest pass, the one just generated.
            lock (s.Store) pase = s.Store.All("PasesInvitado").Last();
            // The pass refers to record 4, the staff entry opened from row 0. The cast is to long,
            // not int.
            Assert.Equal(4, (long)pase["IdRegistroUser"]);
            // The field name is spelled as the server stores it.
            Assert.Equal(150, (int)pase["IdTipoPaseInvitadoo"]);
        }

        // The staff pass's start date may move three weeks ahead and back to today.
        [Fact]
        public void StaffPassStartDateMovesBothWays()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridPersonal");
            s.Host.TapListItem(null, 0);
            s.Host.Tap("Pase de invitado");
            // Moves the date 21 days ahead and then back to today. The only check is that neither
            // change records an error.
            s.Host.SetDate("DpFecha", DateTime.Today.AddDays(21));
            s.Host.SetDate("DpFecha", DateTime.Today);

            Assert.Empty(s.Host.Errors);
        }

        // A pet is added with its photo and vaccines, edited and deleted.
        [Fact]
        public void ResidentAddsEditsAndDeletesAPet()
        {
            using var s = new AppSession();
            s.Login();
            CrossMedia.HostPhotoPath = IncidentesTests.Foto();
            s.Host.Tap("GridMascotas");
            s.Host.Tap("REGISTRAR MASCOTA");
            s.Host.Type("EntryNombre", "Michi");
            // The age is typed as text: the list renders it as "2 años" and the store keeps Edad
            // as the string "3" after the edit.
            s.Host.Type("EntryEdad", "2");
            s.Host.Type("EntryRaza", "Siamés");
            s.Host.Type("EditorVacunas", "Rabia 2026");
            Foto(s, "BtnImg1");
            s.Host.Tap("GUARDAR CAMBIOS");
            Assert.Equal("La mascota se registró de manera exitosa.", s.Host.Dialog.Message);
            s.Host.Answer("OK");
            Assert.Contains("Michi | 2 años", s.Page);
            Assert.StartsWith(s.Api + "/files/", (string)Registro(s, "Michi")["Foto1"]);

            // The new pet is at row 1, so another entry precedes it in the list, and the delete
            // below uses the same row.
            s.Host.TapListItem(null, 1);
            s.Host.Type("EntryEdad", "3");
            s.Host.Tap("GUARDAR CAMBIOS");
            s.Host.Answer("OK");
            Assert.Equal("3", (string)Registro(s, "Michi")["Edad"]);

            s.Host.Back();
            s.Host.ContextAction(null, 1, "Eliminar");
            s.Host.Answer("Sí");
            s.Host.Answer("OK");
            Assert.Null(Registro(s, "Michi"));
        }

        // An object leaves with three photos and a carrier chosen from the staff; it is listed and deleted.
        [Fact]
        public void ResidentAuthorisesAnObjectCarriedByStaff()
        {
            using var s = new AppSession();
            s.Login();
            CrossMedia.HostPhotoPath = IncidentesTests.Foto();
            s.Host.Tap("GridObjetos");
            s.Host.Tap("REGISTRAR OBJETO");
            s.Host.Type("EntryNombre", "Televisión");
            s.Host.Type("EntryTipo", "Electrónico");
            // The carrier is chosen through two prompts: a category, then an option of the form
            // "id - name - type". Its leading 1 is the IdRegistroPortador asserted later.
            s.Host.Tap("BtnAddPortador");
            s.Host.Answer("Personal doméstico");
            s.Host.Answer("1 - Rosa Martínez - Empleada doméstica");
            Assert.Contains("Rosa Martínez", s.Page);
            Foto(s, "BtnImg1");
            Foto(s, "BtnImg2", "Cámara");
            Foto(s, "BtnImg3");
            s.Host.Tap("GUARDAR CAMBIOS");
            s.Host.Answer("OK");

            Assert.Contains("Televisión | Electrónico", s.Page);
            var objeto = Registro(s, "Televisión");
            // Objects carry type 42, where the staff record above carried 40.
            Assert.Equal(42, (int)objeto["IdTipoRegistro"]);
            Assert.Equal(1, (int)objeto["IdRegistroPortador"]);
            Assert.All(new[] { "Foto1", "Foto2", "Foto3" }, f => Assert.StartsWith(s.Api + "/files/", (string)objeto[f]));

            // The list is already shown after saving, so the delete needs no Back.
            s.Host.ContextAction(null, 1, "Eliminar");
            s.Host.Answer("Sí");
            s.Host.Answer("OK");
            Assert.Null(Registro(s, "Televisión"));
            Assert.DoesNotContain("Televisión", s.Page);
        }

        // An access authorisation with service type and provider from the server's catalogues, access form and photo; listed, opened, deleted.
        [Fact]
        public void ResidentAuthorisesAnAccessOpensAndDeletesIt()
        {
            using var s = new AppSession();
            s.Login();
            CrossMedia.HostPhotoPath = IncidentesTests.Foto();
            s.Host.Tap("GridAutorizacionAcc");
            s.Host.Tap("NUEVA AUTORIZACIÓN");
            // Choosing the service fills the provider picker, whose placeholder and first provider
            // appear together in the page text.
            s.Host.Choose("ZonasPicker", "Mantenimiento");
            Assert.Contains("picker AreasPicker: Seleccione un Proveedor: Jardinería Verde", s.Page);
            s.Host.Choose("AreasPicker", "Jardinería Verde");
            // The gate chosen in TipoPicker is stored in the VehiculoPeatonal field.
            s.Host.Choose("TipoPicker", "Puerta 2");
            s.Host.Type("EntryPlacas", "JKL-456");
            s.Host.Type("EntryDescripcion", "Poda de árboles");
            Foto(s, "ImagenAcceso");
            s.Host.Tap("GUARDAR AUTORIZACIÓN");
            s.Host.Answer("OK");

            // The middle column of the row shows "-".
            Assert.Contains("Mantenimiento | - | Jardinería Verde", s.Page);
            JObject acceso;
            lock (s.Store) acceso = s.Store.All("AccesosAutorizados").Last();
            Assert.Equal("Puerta 2", (string)acceso["VehiculoPeatonal"]);
            Assert.StartsWith(s.Api + "/files/", (string)acceso["Foto"]);

            s.Host.TapListItem(null, 0);
            Assert.IsType<AccesoPage>(s.Host.CurrentPage);
            Assert.Contains("Poda de árboles", s.Page);
            s.Host.Back();
            s.Host.ContextAction(null, 0, "Eliminar");
            // Deleting an authorisation shows only a result message to dismiss, with no "Sí"
            // confirmation.
            s.Host.Answer("OK");
            // The check goes by description because the collection also holds another
            // authorisation.
            lock (s.Store) Assert.DoesNotContain(s.Store.All("AccesosAutorizados"), a => (string)a["Descripcion"] == "Poda de árboles");
            Assert.DoesNotContain("Poda de árboles", s.Page);
        }

        // An authorisation without a service is not sent.
        [Fact]
        public void AccessWithoutServiceShowsItsAlert()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.Tap("GridAutorizacionAcc");
            s.Host.Tap("NUEVA AUTORIZACIÓN");
            s.Host.Tap("GUARDAR AUTORIZACIÓN");

            Assert.Equal("Seleccione un servicio.", s.Host.Dialog.Message);
            // Single: the one authorisation already in the store is still the only one, so the
            // refused save added nothing.
            lock (s.Store) Assert.Single(s.Store.All("AccesosAutorizados"));
        }
    }
}
