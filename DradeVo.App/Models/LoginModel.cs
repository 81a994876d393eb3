/*
 * Runs the sign-in sequence. It first posts the password grant, then stores the token and
 * credentials, then loads the profile from UserApi and copies its fields into Settings. The order
 * matters: the profile request follows the stored token, and if that request fails the token is
 * cleared again. Logout clears the session values while keeping the user name. The small JSON
 * helpers at the end read profile fields case-insensitively and fall back to defaults when a field
 * is missing, null or unparsable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using DradeVo.App.Constants;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;

namespace DradeVo.App.Models
{
    /// <summary>
    /// The session: the token call at Settings.TokenUri (OAuth password grant), then the user's
    /// data for the chosen residential (GET UserApi), the logout, and the device's push registration.
    /// </summary>
    public class LoginModel
    {
        /// <summary>
        /// Signs in and keeps in Settings the token, the credentials and the profile the pages read.
        /// Result is the residential (IdZona) the session belongs to.
        /// </summary>
        public async Task<RootObject<int>> AutenticarUsuarioAsync(string user, string password, int idZona)
        {
            var res = new RootObject<int>();
            var client = new HttpClient();
            // The device language is sent so the server can localize its error_description.
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(CrossMultilingual.Current.CurrentCultureInfo.TwoLetterISOLanguageName));
            try
            {
                // Null user or password become empty strings because FormUrlEncodedContent needs
                // non-null values; idZona uses invariant digits.
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "password" },
                    { "username", user ?? string.Empty },
                    { "password", password ?? string.Empty },
                    { "idZona", idZona.ToString(CultureInfo.InvariantCulture) }
                });
                var response = await client.PostAsync(new Uri(Settings.TokenUri), form);
                string content = await response.Content.ReadAsStringAsync();
                JObject json = null;
                // A body that is not JSON, such as an HTML error page, leaves json null, and the
                // next steps then report the generic error.
                try { json = JObject.Parse(content); } catch (JsonException) { }

                // A 2xx reply without an access_token still counts as failure.
                string token = (string)json?["access_token"];
                if (!response.IsSuccessStatusCode || string.IsNullOrEmpty(token))
                {
                    res.Error = true;
                    // The server's own error_description is shown when it is present; otherwise
                    // the generic text is used.
                    res.ErrorDescription = (string)json?["error_description"] ?? Messages.GetGenericError;
                    return res;
                }

                Settings.Token = token;
                Settings.User = user;
                // The password is stored whatever RecordarContrasena says; LogOutAsync removes it
                // later when that flag is off.
                Settings.Password = password;
                // The token reply's idZona overrides the requested one when it parses as an
                // integer. For example, requested 3 with a reply of 5 stores 5.
                Settings.IdZona = Int(json, "idZona", idZona);

                // The user's data for the residential of this session.
                var perfil = await new ModelBase<JObject>("UserApi").GetAsync(new Dictionary<string, object>());
                // Only the token is rolled back. User, Password and IdZona written above stay, so
                // the next attempt starts from them.
                if (perfil.Error || perfil.Result == null)
                {
                    Settings.Token = string.Empty;
                    res.Error = true;
                    res.ErrorDescription = perfil.ErrorDescription ?? Messages.GetGenericError;
                    return res;
                }
                GuardarPerfil(perfil.Result);
                // GuardarPerfil may have replaced IdZona again. For example, requested 3, token
                // reply 5 and profile IdZona 7 returns 7, and a profile without IdZona keeps 5.
                res.Result = Settings.IdZona;
            }
            catch (Exception ex)
            {
                res.Error = true;
                // HttpRequestException is also reported as a connection failure, on top of the
                // text match used in HomeModel.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") || ex is HttpRequestException ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return res;
        }

        /// <summary>
        /// Ends the session on the server (POST LogOutApi) and forgets the token and the profile.
        /// The user name, and the password when "remember password" is on, stay for the login page.
        /// </summary>
        public async Task LogOutAsync()
        {
            // With no token there is no session to end, so only local values are cleared; the
            // server reply, when there is one, is ignored.
            if (!string.IsNullOrEmpty(Settings.Token))
            {
                var model = new ModelBase<bool>("LogOutApi");
                await model.PostAsync(null);
            }

            Settings.Token = string.Empty;
            Settings.Confirmado = false;
            Settings.Online = false;
            // The password survives logout only when "remember password" is on.
            if (!Settings.RecordarContrasena)
                Settings.Password = string.Empty;
            Settings.Permisos = string.Empty;
            Settings.Roles = string.Empty;
            Settings.Etiquetas = string.Empty;
            Settings.IdTipo = 0;
            Settings.IsTitular = false;
            Settings.NombreUser = string.Empty;
            Settings.Notificaciones = 0;
        }

        /// <summary>Registers this device's push token for a person of the given brand.</summary>
        public async Task<RootObject<int>> AddActualizarDeviceUser(NotificacionDevice device, int marca = ApiConstants.MarcaId)
        {
            // Without an explicit brand, ApiConstants.MarcaId is sent.
            var model = new ModelBase<int>("NotificacionDeviceApi");
            var parametros = new Dictionary<string, object>
            {
                { "marca", marca }
            };
            return await model.PostAsync(device, parametros);
        }

        /// <summary>Marks a pushed notification as opened and answers its title and text.</summary>
        public async Task<Message> OpenNotification(string idNotificacionHistorial)
        {
            var model = new ModelBase<Message>("NotificacionDeviceApi");
            var parametros = new Dictionary<string, object>
            {
                { "idNotificacionHistorial", idNotificacionHistorial }
            };
            // A PUT with no body; the notification id travels as a query value.
            var result = await model.PutAsync(null, parametros);
            // The caller never gets null: an error or an empty result yields a blank Message.
            return result.Error || result.Result == null ? new Message() : result.Result;
        }

        /// <summary>
        /// Copies the profile into Settings, using per-field defaults that differ from the store's
        /// own. IdTipo falls back to 2, and IsTitular and TieneZonas fall back to true.
        /// </summary>
        static void GuardarPerfil(JObject perfil)
        {
            Settings.IdZona = Int(perfil, "IdZona", Settings.IdZona);
            Settings.NombreUser = Str(perfil, "NombreUser");
            Settings.NombreZona = Str(perfil, "NombreZona");
            Settings.LogoZona = Str(perfil, "LogoZona");
            Settings.LatitudZona = Str(perfil, "LatitudZona");
            Settings.LongitudZona = Str(perfil, "LongitudZona");
            Settings.Newsletter = Str(perfil, "Newsletter");
            Settings.NewsletterNombre = Str(perfil, "NewsletterNombre");
            Settings.IncidentesTituloZona = Str(perfil, "IncidentesTituloZona");
            Settings.IncidentesDescZona = Str(perfil, "IncidentesDescZona");
            Settings.IdTipo = Int(perfil, "IdTipo", 2);
            Settings.IsTitular = Bool(perfil, "IsTitular", true);
            Settings.NotificacionesTitular = Bool(perfil, "NotificacionesTitular", false);
            Settings.HasLimitePasesInvitados = Bool(perfil, "HasLimitePasesInvitados", false);
            Settings.IdModalidadDuracionPasesInvitado = Int(perfil, "IdModalidadDuracionPasesInvitado", 0);
            Settings.NombreCompletoPasesInvitados = Bool(perfil, "NombreCompletoPasesInvitados", false);
            Settings.PaseInvitadosFechas = Bool(perfil, "PaseInvitadosFechas", false);
            Settings.VelocidadMaxima = Int(perfil, "VelocidadMaxima", 0);
            Settings.TieneZonas = Bool(perfil, "TieneZonas", true);
            Settings.TelefonoEmergencia = Str(perfil, "TelefonoEmergencia");
            if (Get(perfil, "Culture") != null)
                Settings.Culture = Str(perfil, "Culture");

            // Lists may come as JSON arrays or already joined.
            Settings.Permisos = Lista(perfil, "Permisos", "|");
            Settings.Roles = Lista(perfil, "Roles", ",");
            var etiquetas = Get(perfil, "Etiquetas");
            // A string is stored as it came, while an array or object is stored as compact JSON
            // text, and a missing value becomes "[]".
            Settings.Etiquetas = etiquetas == null ? "[]" : etiquetas.Type == JTokenType.String ? (string)etiquetas : etiquetas.ToString(Formatting.None);
        }

        /// <summary>
        /// Names match case-insensitively, so IdZona and idZona both hit. An explicit JSON null is
        /// treated the same as a missing field.
        /// </summary>
        static JToken Get(JObject o, string name)
        {
            var t = o.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return t == null || t.Type == JTokenType.Null ? null : t;
        }

        /// <summary>
        /// Missing or null fields become an empty string, never null.
        /// </summary>
        static string Str(JObject o, string name) => Get(o, name)?.ToString() ?? string.Empty;

        static int Int(JObject o, string name, int porDefecto)
        {
            var t = Get(o, name);
            // The token's text is parsed, so both 7 and "7" give 7, while 7.5, "abc" or a missing
            // field give the default.
            return t != null && int.TryParse(t.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : porDefecto;
        }

        static bool Bool(JObject o, string name, bool porDefecto)
        {
            var t = Get(o, name);
            // bool.TryParse ignores case, so a JSON true (text "True") and "true" both work, while
            // 1 or "yes" fall back to the default.
            return t != null && bool.TryParse(t.ToString(), out bool v) ? v : porDefecto;
        }

        static string Lista(JObject o, string name, string separador)
        {
            var t = Get(o, name);
            if (t == null)
                return string.Empty;
            // An array is joined element by element. For example, ["a","b"] with "|" gives "a|b",
            // and any other token is kept as its text.
            return t is JArray a ? string.Join(separador, a.Select(x => x.ToString())) : t.ToString();
        }
    }
}
