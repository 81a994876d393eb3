/*
 * Keeps the app's session and server settings as named values in the platform settings store that
 * CrossSettings.Current exposes. Each property reads under a key equal to its own name and falls
 * back to a fixed default when that key has never been written. Each set writes straight through,
 * so a value survives restarts until it is overwritten. LoginModel fills the profile values after
 * sign-in and clears part of them on logout, while HomeModel builds request addresses from the URI
 * values. Nothing is cached here, so every get goes back to the store.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace DradeVo.App.Helpers
{
    /// <summary>
    /// The other half of Settings: the store behind it and the session and server values the pages read.
    /// </summary>
    public static partial class Settings
    {
        /// <summary>
        /// The store is fetched from CrossSettings.Current on each access instead of being kept in
        /// a field, so every property uses whatever instance the plugin currently exposes.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        /// <summary>
        /// HomeModel appends a controller name directly to this value with no separator, so a
        /// stored value must end with a slash, as the default does, or the request path runs
        /// together.
        /// </summary>
        public static string ApiUri
        {
            // The key is nameof(ApiUri), so renaming the property changes the key, and any value
            // stored under the old name would no longer be read; the default applies instead.
            get { return AppSettings.GetValueOrDefault(nameof(ApiUri), "http://127.0.0.1:5080/api/"); }
            set { AppSettings.AddOrUpdateValue(nameof(ApiUri), value); }
        }

        /// <summary>
        /// LoginModel wraps this in new Uri before posting the password grant, so a malformed
        /// stored value throws there; that catch reports the exception message rather than a
        /// connection failure.
        /// </summary>
        public static string TokenUri
        {
            get { return AppSettings.GetValueOrDefault(nameof(TokenUri), "http://127.0.0.1:5080/token"); }
            set { AppSettings.AddOrUpdateValue(nameof(TokenUri), value); }
        }

        public static string SignalrUri
        {
            get { return AppSettings.GetValueOrDefault(nameof(SignalrUri), "http://127.0.0.1:5080/signalr"); }
            set { AppSettings.AddOrUpdateValue(nameof(SignalrUri), value); }
        }

        /// <summary>
        /// HomeModel reads this instead of ApiUri when its isVellaro flag is true; the default
        /// equals ApiUri's default, so both reach the same server until one of them is changed.
        /// </summary>
        public static string VellaroApiUri
        {
            get { return AppSettings.GetValueOrDefault(nameof(VellaroApiUri), "http://127.0.0.1:5080/api/"); }
            set { AppSettings.AddOrUpdateValue(nameof(VellaroApiUri), value); }
        }

        public static string VellaroTokenUri
        {
            get { return AppSettings.GetValueOrDefault(nameof(VellaroTokenUri), "http://127.0.0.1:5080/token"); }
            set { AppSettings.AddOrUpdateValue(nameof(VellaroTokenUri), value); }
        }

        public static string VellaroSignalrUri
        {
            get { return AppSettings.GetValueOrDefault(nameof(VellaroSignalrUri), "http://127.0.0.1:5080/signalr"); }
            set { AppSettings.AddOrUpdateValue(nameof(VellaroSignalrUri), value); }
        }

        public static string VellaroBackofficeUri
        {
            get { return AppSettings.GetValueOrDefault(nameof(VellaroBackofficeUri), "http://127.0.0.1:5080/"); }
            set { AppSettings.AddOrUpdateValue(nameof(VellaroBackofficeUri), value); }
        }

        /// <summary>
        /// An empty string means there is no session. LogOutAsync skips the server call when it is
        /// empty, AutenticarUsuarioAsync resets it to empty when loading the profile fails, and
        /// HomeModel sends it as the Bearer header.
        /// </summary>
        public static string Token
        {
            get { return AppSettings.GetValueOrDefault(nameof(Token), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Token), value); }
        }

        /// <summary>
        /// LogOutAsync never clears this, so the last user name stays available after signing out.
        /// </summary>
        public static string User
        {
            get { return AppSettings.GetValueOrDefault(nameof(User), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(User), value); }
        }

        /// <summary>
        /// Filled by GuardarPerfil from the profile and reset to empty on logout; the zone values
        /// below are overwritten on each sign-in but are left untouched by logout.
        /// </summary>
        public static string NombreUser
        {
            get { return AppSettings.GetValueOrDefault(nameof(NombreUser), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(NombreUser), value); }
        }

        public static string LogoZona
        {
            get { return AppSettings.GetValueOrDefault(nameof(LogoZona), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(LogoZona), value); }
        }

        public static string NombreZona
        {
            get { return AppSettings.GetValueOrDefault(nameof(NombreZona), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(NombreZona), value); }
        }

        /// <summary>
        /// Kept as text exactly as the profile sent it; nothing here parses it as a number, so
        /// readers must handle an empty string before the first sign-in.
        /// </summary>
        public static string LatitudZona
        {
            get { return AppSettings.GetValueOrDefault(nameof(LatitudZona), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(LatitudZona), value); }
        }

        public static string LongitudZona
        {
            get { return AppSettings.GetValueOrDefault(nameof(LongitudZona), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(LongitudZona), value); }
        }

        /// <summary>
        /// GuardarPerfil stores JSON array text here, or "[]" when the profile lacks it, but
        /// LogOutAsync sets it to an empty string, so readers see either form.
        /// </summary>
        public static string Etiquetas
        {
            get { return AppSettings.GetValueOrDefault(nameof(Etiquetas), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Etiquetas), value); }
        }

        /// <summary>
        /// GuardarPerfil joins an array of permissions with "|", while Roles is joined with ","; a
        /// value the server already sent as text is kept as it came.
        /// </summary>
        public static string Permisos
        {
            get { return AppSettings.GetValueOrDefault(nameof(Permisos), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Permisos), value); }
        }

        public static string Roles
        {
            get { return AppSettings.GetValueOrDefault(nameof(Roles), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Roles), value); }
        }

        public static string Newsletter
        {
            get { return AppSettings.GetValueOrDefault(nameof(Newsletter), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Newsletter), value); }
        }

        public static string NewsletterNombre
        {
            get { return AppSettings.GetValueOrDefault(nameof(NewsletterNombre), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(NewsletterNombre), value); }
        }

        public static string IncidentesTituloZona
        {
            get { return AppSettings.GetValueOrDefault(nameof(IncidentesTituloZona), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(IncidentesTituloZona), value); }
        }

        public static string IncidentesDescZona
        {
            get { return AppSettings.GetValueOrDefault(nameof(IncidentesDescZona), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(IncidentesDescZona), value); }
        }

        /// <summary>
        /// GuardarPerfil overwrites this only when the profile carries a non-null Culture, and
        /// logout does not reset it, so the last chosen language persists.
        /// </summary>
        public static string Culture
        {
            get { return AppSettings.GetValueOrDefault(nameof(Culture), "es"); }
            set { AppSettings.AddOrUpdateValue(nameof(Culture), value); }
        }

        /// <summary>
        /// LogOutAsync sets both this and Online back to false.
        /// </summary>
        public static bool Confirmado
        {
            get { return AppSettings.GetValueOrDefault(nameof(Confirmado), false); }
            set { AppSettings.AddOrUpdateValue(nameof(Confirmado), value); }
        }

        public static bool Registrado
        {
            get { return AppSettings.GetValueOrDefault(nameof(Registrado), false); }
            set { AppSettings.AddOrUpdateValue(nameof(Registrado), value); }
        }

        public static bool Online
        {
            get { return AppSettings.GetValueOrDefault(nameof(Online), false); }
            set { AppSettings.AddOrUpdateValue(nameof(Online), value); }
        }

        public static bool FirstEnterNip
        {
            get { return AppSettings.GetValueOrDefault(nameof(FirstEnterNip), false); }
            set { AppSettings.AddOrUpdateValue(nameof(FirstEnterNip), value); }
        }

        /// <summary>
        /// Read by LogOutAsync to decide whether the stored password survives sign-out; this flag
        /// itself is never cleared there.
        /// </summary>
        public static bool RecordarContrasena
        {
            get { return AppSettings.GetValueOrDefault(nameof(RecordarContrasena), false); }
            set { AppSettings.AddOrUpdateValue(nameof(RecordarContrasena), value); }
        }

        /// <summary>
        /// The store default is false, but GuardarPerfil falls back to true when the profile omits
        /// the field. A signed-in user without it therefore counts as titular, while a signed-out
        /// state reads false.
        /// </summary>
        public static bool IsTitular
        {
            get { return AppSettings.GetValueOrDefault(nameof(IsTitular), false); }
            set { AppSettings.AddOrUpdateValue(nameof(IsTitular), value); }
        }

        /// <summary>
        /// GuardarPerfil also falls back to true here, and logout does not reset it.
        /// </summary>
        public static bool TieneZonas
        {
            get { return AppSettings.GetValueOrDefault(nameof(TieneZonas), false); }
            set { AppSettings.AddOrUpdateValue(nameof(TieneZonas), value); }
        }

        public static bool NotificacionesTitular
        {
            get { return AppSettings.GetValueOrDefault(nameof(NotificacionesTitular), false); }
            set { AppSettings.AddOrUpdateValue(nameof(NotificacionesTitular), value); }
        }

        public static bool HasLimitePasesInvitados
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasLimitePasesInvitados), false); }
            set { AppSettings.AddOrUpdateValue(nameof(HasLimitePasesInvitados), value); }
        }

        public static bool NombreCompletoPasesInvitados
        {
            get { return AppSettings.GetValueOrDefault(nameof(NombreCompletoPasesInvitados), false); }
            set { AppSettings.AddOrUpdateValue(nameof(NombreCompletoPasesInvitados), value); }
        }

        public static bool PaseInvitadosFechas
        {
            get { return AppSettings.GetValueOrDefault(nameof(PaseInvitadosFechas), false); }
            set { AppSettings.AddOrUpdateValue(nameof(PaseInvitadosFechas), value); }
        }

        /// <summary>
        /// Reads 0 before the first sign-in and after logout; GuardarPerfil stores 2 when the
        /// profile lacks the value or it is not an integer.
        /// </summary>
        public static int IdTipo
        {
            get { return AppSettings.GetValueOrDefault(nameof(IdTipo), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(IdTipo), value); }
        }

        public static int IdModalidadDuracionPasesInvitado
        {
            get { return AppSettings.GetValueOrDefault(nameof(IdModalidadDuracionPasesInvitado), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(IdModalidadDuracionPasesInvitado), value); }
        }

        /// <summary>
        /// LogOutAsync resets this to 0.
        /// </summary>
        public static int Notificaciones
        {
            get { return AppSettings.GetValueOrDefault(nameof(Notificaciones), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(Notificaciones), value); }
        }

        /// <summary>
        /// Reads 0 until a profile supplies an integer value.
        /// </summary>
        public static int VelocidadMaxima
        {
            get { return AppSettings.GetValueOrDefault(nameof(VelocidadMaxima), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(VelocidadMaxima), value); }
        }
    }
}
