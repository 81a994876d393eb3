// Stand-in for Xam.Plugins.Settings (Plugin.Settings.Abstractions, not served): the settings interface, generic as in 2.x.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));
        bool AddOrUpdateValue<T>(string key, T value);
        void Remove(string key);
        void Clear();
        bool Contains(string key);
    }
}
