/*
 * Persists the signed-in member's session, brand, club, wallet, language and feature flags between
 * launches. Most of these are static properties backed by the AppSettings store under a key equal
 * to the property name. A getter returns its fixed default until its key is first written, and a
 * setter overwrites the stored value, so a value persists across restarts until it is written
 * again. App.xaml.cs reads IdSocio, IdMarca and IdSocioVellaro to choose pages and push-token
 * targets, and its LogOut command writes reset values into most of these keys. VigenciaNormal and
 * ImageUrl are plain auto-properties instead, so they live only in memory for the current process.
 */
using System;
using System.Collections.Generic;

namespace DradeVo.App.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static partial class Settings
    {
        /// <summary>
        /// Gets or sets the Id del Miembro 
        /// </summary>
        /// <value> Id del miembro </value>
        public static long IdSocio
        {
            // The key is nameof(IdSocio), so renaming the property changes the key, and an
            // installed app would then read 0 again. Zero is the signed-out value: App.xaml.cs
            // checks IdSocio != 0 before syncing QR readings, switching to RootPage or registering
            // a push token, and LogOut writes 0 back.
            get { return AppSettings.GetValueOrDefault(nameof(IdSocio), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(IdSocio), value); }
        }

        /// <summary>
        /// Gets or sets the Id Marca 
        /// </summary>
        /// <value> Id Marca </value>
        public static long IdMarca
        {
            // With nothing stored, the default is Constants.ApiConstants.MarcaId converted to
            // long, so Convert.ToInt64 must succeed on that constant. LogOut stores 0 explicitly,
            // and from then on the getter returns 0 rather than the MarcaId default. App.xaml.cs
            // uses 0 to choose the "Update" message over "UpdateAxis" when a notification is
            // opened.
            get { return AppSettings.GetValueOrDefault(nameof(IdMarca), Convert.ToInt64(Constants.ApiConstants.MarcaId)); }
            set { AppSettings.AddOrUpdateValue(nameof(IdMarca), value); }
        }
        /// <summary>
        /// Gets or sets the Idm de Persona GC 
        /// </summary>
        public static long IdPersonaGC
        {
            // The fallback 1314490 applies only while no value has been stored under this key;
            // LogOut never writes IdPersonaGC, so a stored value outlasts a logout.
            get { return AppSettings.GetValueOrDefault(nameof(IdPersonaGC), 1314490); }
            set { AppSettings.AddOrUpdateValue(nameof(IdPersonaGC), value); }
        }

        /// <summary>
        /// Gets or sets the Nombre de Miembro
        /// </summary>
        /// <value> Nombre del usuario </value>
        public static string Nombre
        {
            // String settings here default to string.Empty unless the getter passes
            // default(string), so readers of these keys get "" rather than null when nothing is
            // stored; LogOut writes "" back, which reads the same as never set.
            get { return AppSettings.GetValueOrDefault(nameof(Nombre), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Nombre), value); }
        }

        /// <summary>
        /// Gets or sets the Numero de confirmacion de Miembro
        /// </summary>
        /// <value> Numero de confirmacion del miembro </value>
        public static string NumeroConfirmacion
        {
            get { return AppSettings.GetValueOrDefault(nameof(NumeroConfirmacion), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(NumeroConfirmacion), value); }
        }

        /// <summary>
        /// Gets or sets the Digito Verificador de Miembro
        /// </summary>
        /// <value> Digito Verificador </value>
        public static string DigitoVerificador
        {
            get { return AppSettings.GetValueOrDefault(nameof(DigitoVerificador), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(DigitoVerificador), value); }
        }

        /// <summary>
        /// Gets or sets the Email de Miembro
        /// </summary>
        /// <value> Email del Miembro </value>
        public static string Email
        {
            get { return AppSettings.GetValueOrDefault(nameof(Email), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Email), value); }
        }

        /// <summary>
        /// Gets or sets the Teléfono de miembro
        /// </summary>
        /// <value> Teléfono de miembro </value>
        public static string Telefono
        {
            get { return AppSettings.GetValueOrDefault(nameof(Telefono), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Telefono), value); }
        }

        /// <summary>
        /// TelefonoEmergencia, TelefonoEmergenciaClub and TelefonoEmergenciaMarca are three
        /// separate keys, and LogOut clears each of them to "".
        /// </summary>
        public static string TelefonoEmergencia
        {
            get { return AppSettings.GetValueOrDefault(nameof(TelefonoEmergencia), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(TelefonoEmergencia), value); }
        }

        /// <summary>
        /// Gets or sets the Usuario .
        /// </summary>
        /// <value>Usuario.</value>
        public static string Usuario
        {
            get { return AppSettings.GetValueOrDefault(nameof(Usuario), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Usuario), value); }
        }

        /// <summary>
        /// Stored as an int with default 0; LogOut writes 0 back.
        /// </summary>
        public static int MaxtitularActivos
        {
            get { return AppSettings.GetValueOrDefault(nameof(MaxtitularActivos), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(MaxtitularActivos), value); }
        }


        /// <summary>
        /// Zero is both the default and the value LogOut writes.
        /// </summary>
        public static long IdSocioFamiliar
        {
            get { return AppSettings.GetValueOrDefault(nameof(IdSocioFamiliar), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(IdSocioFamiliar), value); }
        }

        /// <summary>
        /// Gets or sets the Nombre de Miembro
        /// </summary>
        /// <value> Nombre del usuario </value>
        public static string PrimerNombre
        {
            // App.OnResume joins PrimerNombre, ApellidoPaterno and ApellidoMaterno with spaces
            // into the device name it reports, so an empty part leaves a double space rather than
            // being skipped.
            get { return AppSettings.GetValueOrDefault(nameof(PrimerNombre), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(PrimerNombre), value); }
        }

        public static string ApellidoPaterno
        {
            get { return AppSettings.GetValueOrDefault(nameof(ApellidoPaterno), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(ApellidoPaterno), value); }
        }

        public static string ApellidoMaterno
        {
            get { return AppSettings.GetValueOrDefault(nameof(ApellidoMaterno), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(ApellidoMaterno), value); }
        }

        public static string Account
        {
            get { return AppSettings.GetValueOrDefault(nameof(Account), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Account), value); }
        }

        public static string NombreClub
        {
            get { return AppSettings.GetValueOrDefault(nameof(NombreClub), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(NombreClub), value); }
        }

        public static long IdClub
        {
            get { return AppSettings.GetValueOrDefault(nameof(IdClub), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(IdClub), value); }
        }

        public static string TelefonoEmergenciaClub
        {
            get { return AppSettings.GetValueOrDefault(nameof(TelefonoEmergenciaClub), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(TelefonoEmergenciaClub), value); }
        }
        /// <summary>
        /// Held as a string, not as a byte array; the code that writes it and the code that reads
        /// it must agree on how the bytes are turned into text.
        /// </summary>
        public static string ImagenByteArray
        {
            get { return AppSettings.GetValueOrDefault(nameof(ImagenByteArray), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(ImagenByteArray), value); }
        }

        public static long IdClubMembresia
        {
            get { return AppSettings.GetValueOrDefault(nameof(IdClubMembresia), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(IdClubMembresia), value); }
        }

        /// <summary>
        /// Gets or sets the MemberNumber .
        /// </summary>
        /// <value>MemberNumber.</value>
        public static long MemberNumber
        {
            get { return AppSettings.GetValueOrDefault(nameof(MemberNumber), 0); }
            set { AppSettings.AddOrUpdateValue(nameof(MemberNumber), value); }
        }

        public static string CredencialWllet
        {
            get { return AppSettings.GetValueOrDefault(nameof(CredencialWllet), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(CredencialWllet), value); }
        }

        /// <summary>
        /// HasQRWallet and HasRenovar are plain flags defaulting to false; LogOut writes false to
        /// both.
        /// </summary>
        public static bool HasQRWallet
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasQRWallet), false); }
            set { AppSettings.AddOrUpdateValue(nameof(HasQRWallet), value); }
        }
        public static bool HasRenovar
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasRenovar), false); }
            set { AppSettings.AddOrUpdateValue(nameof(HasRenovar), value); }
        }
        /// <summary>
        /// Like ImagenByteArray, this is a string holding encoded data, defaulting to string.Empty.
        /// </summary>
        public static string QRWalletTByteArray
        {
            get { return AppSettings.GetValueOrDefault(nameof(QRWalletTByteArray), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(QRWalletTByteArray), value); }
        }

        public static bool HasQRWalletT
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasQRWalletT), false); }
            set { AppSettings.AddOrUpdateValue(nameof(HasQRWalletT), value); }
        }

        /// <summary>
        /// LogOut resets this flag to false together with IdSocioVellaro and ImagenWlletVellaro.
        /// </summary>
        public static bool HasQRWalletTVellaro
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasQRWalletTVellaro), false); }
            set { AppSettings.AddOrUpdateValue(nameof(HasQRWalletTVellaro), value); }
        }

        /// <summary>
        /// LogOut never writes TextoMorosidadSaldo, so its stored text remains after a session
        /// ends.
        /// </summary>
        public static string TextoMorosidadSaldo
        {
            get { return AppSettings.GetValueOrDefault(nameof(TextoMorosidadSaldo), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(TextoMorosidadSaldo), value); }
        }
        /// <summary>
        /// Gets or sets the Password .
        /// </summary>
        /// <value>Password.</value>
        public static string Password
        {
            // Stored in the same settings store as the other values; LogOut writes "" to it.
            get { return AppSettings.GetValueOrDefault(nameof(Password), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Password), value); }
        }

        /// <summary>
        /// Gets or sets the TelefonoEmergencia Marca.
        /// </summary>
        public static string TelefonoEmergenciaMarca
        {
            get { return AppSettings.GetValueOrDefault(nameof(TelefonoEmergenciaMarca), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(TelefonoEmergenciaMarca), value); }
        }

        /// <summary>
        /// Gets or sets el correo Marca.
        /// </summary>
        public static string CorreoMarca
        {
            get { return AppSettings.GetValueOrDefault(nameof(CorreoMarca), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(CorreoMarca), value); }
        }


        /// <summary>
        /// An auto-property with no AppSettings key, so its value exists only for the life of the
        /// process and starts as null on each launch; LogOut does not touch it.
        /// </summary>
        public static string VigenciaNormal
        {
            get; set;
        }
        /// <summary>
        /// default(bool?) is null, so the setting has three states: never set or cleared (null),
        /// true and false. LogOut writes null, which makes the reset state identical to a fresh
        /// install.
        /// </summary>
        public static bool? DoubleInstalacion
        {
            get { return AppSettings.GetValueOrDefault(nameof(DoubleInstalacion), default(bool?)); }
            set { AppSettings.AddOrUpdateValue(nameof(DoubleInstalacion), value); }
        }

        /// <summary>
        /// Same three-state rule as DoubleInstalacion; LogOut writes null.
        /// </summary>
        public static bool? TriangleInstalacion
        {
            get { return AppSettings.GetValueOrDefault(nameof(TriangleInstalacion), default(bool?)); }
            set { AppSettings.AddOrUpdateValue(nameof(TriangleInstalacion), value); }
        }
        /// <summary>
        /// Defaults to 0 through default(int); LogOut writes 0.
        /// </summary>
        public static int VellaroServicios 
        {
            get { return AppSettings.GetValueOrDefault(nameof(VellaroServicios), default(int)); }
            set { AppSettings.AddOrUpdateValue(nameof(VellaroServicios), value); }
        }
        public static int IdZona
        {
            // The default is 2 when nothing is stored, and LogOut writes 2 explicitly, so after
            // logout the value matches a fresh install. NuevoEventoViewModel.BuscarZonas passes it
            // to ZonasUsuarioModel.GetListAsync when loading zones.
            get { return AppSettings.GetValueOrDefault(nameof(IdZona), 2); }
            set { AppSettings.AddOrUpdateValue(nameof(IdZona), value); }
        }
        public static bool HasNotificaciones
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasNotificaciones), default(bool)); }
            set { AppSettings.AddOrUpdateValue(nameof(HasNotificaciones), value); }
        }
        /// <summary>
        /// HasFrecuent and HasFrecuentn are separate keys, and LogOut resets neither, unlike
        /// HasWeatherFrecuent.
        /// </summary>
        public static bool HasFrecuent
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasFrecuent), default(bool)); }
            set { AppSettings.AddOrUpdateValue(nameof(HasFrecuent), value); }
        }

        /// <summary>
        /// Not persisted: it is null after every restart, and LogOut sets it to null within a
        /// running session.
        /// </summary>
        public static string ImageUrl { get; set; }

        public static bool HasFrecuentn
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasFrecuentn), default(bool)); }
            set { AppSettings.AddOrUpdateValue(nameof(HasFrecuentn), value); }
        }

        public static bool HasLikeVideos
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasLikeVideos), default(bool)); }
            set { AppSettings.AddOrUpdateValue(nameof(HasLikeVideos), value); }
        }

        public static bool HasLikeAnuncios
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasLikeAnuncios), default(bool)); }
            set { AppSettings.AddOrUpdateValue(nameof(HasLikeAnuncios), value); }
        }

        public static bool HasCallsLog
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasCallsLog), default(bool)); }
            set { AppSettings.AddOrUpdateValue(nameof(HasCallsLog), value); }
        }

        /// <summary>
        /// Defaults to null rather than string.Empty, so readers must handle null; LogOut writes
        /// null.
        /// </summary>
        public static string ImagenWllet
        {
            get { return AppSettings.GetValueOrDefault(nameof(ImagenWllet), default(string)); }
            set { AppSettings.AddOrUpdateValue(nameof(ImagenWllet), value); }
        }

        public static string ImagenWlletVellaro
        {
            get { return AppSettings.GetValueOrDefault(nameof(ImagenWlletVellaro), default(string)); }
            set { AppSettings.AddOrUpdateValue(nameof(ImagenWlletVellaro), value); }
        }

        /// <summary>
        /// A second member id. When it is nonzero, App.OnResume sends an extra status update, and
        /// OnPushTokenRefresh registers the token under this id with MarcaAxis instead of under
        /// IdSocio.
        /// </summary>
        public static long IdSocioVellaro
        {
            get { return AppSettings.GetValueOrDefault(nameof(IdSocioVellaro), default(long)); }
            set { AppSettings.AddOrUpdateValue(nameof(IdSocioVellaro), value); }
        }

        public static bool HasWeatherFrecuent
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasWeatherFrecuent), default(bool)); }
            set { AppSettings.AddOrUpdateValue(nameof(HasWeatherFrecuent), value); }
        }

        /// <summary>
        /// Defaults to null; App.OnResume overwrites it on every resume with "1" (Spanish or any
        /// unlisted language) or "2" (English), and LogOut sets it back to null.
        /// </summary>
        public static string LanguageId
        {
            get { return AppSettings.GetValueOrDefault(nameof(LanguageId), default(string)); }
            set { AppSettings.AddOrUpdateValue(nameof(LanguageId), value); }
        }

        /// <summary>
        /// A separate key from LanguageId: OnResume does not set it, and LogOut writes null.
        /// </summary>
        public static string IdLenguaje
        {
            get { return AppSettings.GetValueOrDefault(nameof(IdLenguaje), default(string)); }
            set { AppSettings.AddOrUpdateValue(nameof(IdLenguaje), value); }
        }

        /// <summary>
        /// Null until OnPushTokenRefresh runs for a signed-in member; true only when every
        /// registration call in that handler succeeded, false on any failed result or exception.
        /// LogOut does not reset it.
        /// </summary>
        public static bool? HasSendToken
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasSendToken), default(bool?)); }
            set { AppSettings.AddOrUpdateValue(nameof(HasSendToken), value); }
        }

        /// <summary>
        /// Nullable like DoubleInstalacion; LogOut writes null.
        /// </summary>
        public static bool? HasCrossSale
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasCrossSale), default(bool?)); }
            set { AppSettings.AddOrUpdateValue(nameof(HasCrossSale), value); }
        }

        /// <summary>
        /// MaskEmail, HasEmailValidado and Marca are not written by LogOut, so they keep their
        /// values across sessions.
        /// </summary>
        public static string MaskEmail
        {
            get { return AppSettings.GetValueOrDefault(nameof(MaskEmail), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(MaskEmail), value); }
        }

        public static bool HasEmailValidado
        {
            get { return AppSettings.GetValueOrDefault(nameof(HasEmailValidado), false); }
            set { AppSettings.AddOrUpdateValue(nameof(HasEmailValidado), value); }
        }

        public static string Marca
        {
            get { return AppSettings.GetValueOrDefault(nameof(Marca), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(Marca), value); }
        }


    }
}
