// Stand-in for Xam.Plugin.DeviceInfo (Plugin.DeviceInfo, not served). The app only imports the namespace
// (App.xaml.cs) and uses none of its members, so the entry class is all there is.
namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
    }
}
