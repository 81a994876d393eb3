// Stand-in for Plugin.Multilingual (not served): the device culture and the culture the app shows its strings in.
using System;
using System.Globalization;
using System.Threading;

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
        CultureInfo DeviceCultureInfo { get; set; }
    }

    public static class CrossMultilingual
    {
        static readonly IMultilingual current = new Multilingual();

        public static IMultilingual Current => current;
    }

    class Multilingual : IMultilingual
    {
        CultureInfo currentCultureInfo;

        public Multilingual()
        {
            // DRADEVO_LANG (e.g. "en" or "es-MX") plays the language of the device; without it the
            // machine's language, or Spanish (the app's own language) where the machine has none.
            var idioma = Environment.GetEnvironmentVariable("DRADEVO_LANG");
            DeviceCultureInfo = !string.IsNullOrEmpty(idioma) ? new CultureInfo(idioma)
                : CultureInfo.CurrentUICulture.Name != "" ? CultureInfo.CurrentUICulture : new CultureInfo("es-MX");
            // Dates and amounts are written the device's way, as on a phone.
            CultureInfo.DefaultThreadCurrentCulture = DeviceCultureInfo;
            CultureInfo.CurrentCulture = DeviceCultureInfo;
        }

        public CultureInfo DeviceCultureInfo { get; set; }

        public CultureInfo CurrentCultureInfo
        {
            get => currentCultureInfo ?? DeviceCultureInfo;
            set
            {
                currentCultureInfo = value;
                // Resource lookups without an explicit culture follow the chosen one.
                CultureInfo.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
            }
        }
    }
}
