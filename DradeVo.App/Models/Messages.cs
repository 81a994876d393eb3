/*
 * Gives the Models localized error texts, each property looking up the resource key equal to its
 * own name. The language is read from CrossMultilingual on every lookup, so a language change
 * takes effect on the next access without a restart.
 */
using System.Reflection;
using System.Resources;
using DradeVo.App.Helpers;
using Plugin.Multilingual;

namespace DradeVo.App.Models
{
    /// <summary>
    /// Error texts the Models put in RootObject.ErrorDescription, read from AppResources
    /// in the language the app shows.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// It is built once and uses the same resource base name as TranslateExtension;
        /// TranslateExtension's type serves only to find the assembly that holds the resources.
        /// </summary>
        static readonly ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);

        static string Get(string key)
        {
            // A key with no text in any resource falls back to the key name itself, so a missing
            // translation shows the identifier instead of null.
            return resmgr.GetString(key, CrossMultilingual.Current.CurrentCultureInfo) ?? key;
        }

        /// <summary>
        /// The properties are computed on each access, not cached, and nameof ties each one to its
        /// resource key, so renaming a property also needs a resource entry with the new name.
        /// </summary>
        public static string ConnectFailure => Get(nameof(ConnectFailure));
        public static string GetAreaError => Get(nameof(GetAreaError));
        public static string GetAreasHorarioListError => Get(nameof(GetAreasHorarioListError));
        public static string GetAreasListError => Get(nameof(GetAreasListError));
        public static string GetAsambleasListError => Get(nameof(GetAsambleasListError));
        public static string GetCategoriasListError => Get(nameof(GetCategoriasListError));
        public static string GetElementoError => Get(nameof(GetElementoError));
        public static string GetGenericError => Get(nameof(GetGenericError));
        public static string GetIncidenteError => Get(nameof(GetIncidenteError));
        public static string GetIncidentesListError => Get(nameof(GetIncidentesListError));
        public static string GetNotificacionListError => Get(nameof(GetNotificacionListError));
        public static string GetPedidosListError => Get(nameof(GetPedidosListError));
        public static string GetReservacionesListError => Get(nameof(GetReservacionesListError));
        public static string GetRestaurantesListError => Get(nameof(GetRestaurantesListError));
        public static string GetServicioError => Get(nameof(GetServicioError));
        public static string GetServiciosListError => Get(nameof(GetServiciosListError));
        public static string PostIncidenteError => Get(nameof(PostIncidenteError));
        public static string PostPedidosListError => Get(nameof(PostPedidosListError));
        public static string SignUpError => Get(nameof(SignUpError));
    }
}
