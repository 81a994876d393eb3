// Stand-in for Xamarin.Essentials: the served package's netstandard build throws for every member the app
// uses (Connectivity.NetworkAccess, AppInfo.Version, VersionTracking.CurrentVersion) and no platform build
// runs here, so this assembly of the same name answers them from the machine itself.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        // Any network interface that is up counts: the app's server may be on this same machine (loopback).
        public static NetworkAccess NetworkAccess
        {
            get
            {
                try
                {
                    return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                                                                              || n.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        ? NetworkAccess.Internet
                        : NetworkAccess.None;
                }
                catch (NetworkInformationException)
                {
                    return NetworkAccess.Unknown;
                }
            }
        }
    }

    public static class AppInfo
    {
        /// <summary>The version of the program that runs the app (the entry assembly), or 1.0.0.</summary>
        public static Version Version => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0);
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => AppInfo.Version.ToString();
    }
}
