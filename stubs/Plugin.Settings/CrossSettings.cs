// Stand-in for Xam.Plugins.Settings (Plugin.Settings, not served): the settings are kept in a JSON file,
// so what the app stores survives a restart of the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        /// <summary>File that holds the settings; the host or the tests may point it elsewhere.</summary>
        public static string FilePath { get; set; } =
            Environment.GetEnvironmentVariable("DRADEVO_SETTINGS") is string ruta && ruta.Length > 0
                ? ruta
                : Path.Combine(Path.GetTempPath(), "dradevo-settings.json");

        static readonly ISettings current = new SettingsArchivo();

        public static ISettings Current => current;
    }

    class SettingsArchivo : ISettings
    {
        readonly object bloqueo = new object();
        Dictionary<string, string> valores;
        string rutaCargada;

        Dictionary<string, string> Valores()
        {
            var ruta = CrossSettings.FilePath;
            // The plugin reads the platform's preference store. This stub instead caches one JSON
            // file and reloads it only when CrossSettings.FilePath changes, so edits another
            // process makes to that file meanwhile go unseen and are overwritten by the next save.
            if (valores == null || rutaCargada != ruta)
            {
                valores = File.Exists(ruta)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(ruta)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
                rutaCargada = ruta;
            }
            return valores;
        }

        void Guardar()
        {
            var dir = Path.GetDirectoryName(rutaCargada);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(rutaCargada, JsonConvert.SerializeObject(valores, Formatting.Indented));
        }

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            lock (bloqueo)
            {
                if (!Valores().TryGetValue(key, out var texto) || texto == null)
                    return defaultValue;
                try
                {
                    return (T)Convertir(texto, typeof(T));
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (bloqueo)
            {
                var v = Valores();
                if (value == null)
                    v.Remove(key);
                else
                    v[key] = ATexto(value);
                Guardar();
                return true;
            }
        }

        public void Remove(string key)
        {
            lock (bloqueo)
            {
                if (Valores().Remove(key))
                    Guardar();
            }
        }

        public void Clear()
        {
            lock (bloqueo)
            {
                Valores().Clear();
                Guardar();
            }
        }

        public bool Contains(string key)
        {
            lock (bloqueo)
                return Valores().ContainsKey(key);
        }

        static string ATexto(object value)
        {
            switch (value)
            {
                case string s: return s;
                case DateTime d: return d.ToString("o", CultureInfo.InvariantCulture);
                case DateTimeOffset d: return d.ToString("o", CultureInfo.InvariantCulture);
                case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                case float f: return f.ToString("R", CultureInfo.InvariantCulture);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        // A value is read back as the type the caller asks for, whatever type stored it
        // (Settings.cs stores long and reads with an int default, and so on).
        static object Convertir(string texto, Type tipo)
        {
            var t = Nullable.GetUnderlyingType(tipo) ?? tipo;
            if (t == typeof(string) || t == typeof(object)) return texto;
            if (t == typeof(DateTime)) return DateTime.Parse(texto, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (t == typeof(DateTimeOffset)) return DateTimeOffset.Parse(texto, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (t == typeof(Guid)) return Guid.Parse(texto);
            if (t == typeof(TimeSpan)) return TimeSpan.Parse(texto, CultureInfo.InvariantCulture);
            if (t.IsEnum) return Enum.Parse(t, texto);
            if (t == typeof(bool)) return bool.Parse(texto);
            if (t == typeof(decimal)) return decimal.Parse(texto, NumberStyles.Float, CultureInfo.InvariantCulture);
            if (t == typeof(long) || t == typeof(int) || t == typeof(short) || t == typeof(byte))
                return Convert.ChangeType(decimal.Parse(texto, NumberStyles.Float, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            return Convert.ChangeType(texto, t, CultureInfo.InvariantCulture);
        }
    }
}
