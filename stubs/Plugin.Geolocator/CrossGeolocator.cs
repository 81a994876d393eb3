// Stand-in for Xam.Plugin.Geolocator (Plugin.Geolocator, not served): there is no GPS here, so the position
// is the one the host names.
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        /// <summary>Where the device is, as the host says.</summary>
        public static double HostLatitude { get; set; }
        public static double HostLongitude { get; set; }

        static readonly IGeolocator current = new GeolocatorImplementation();

        public static IGeolocator Current => current;
    }

    class GeolocatorImplementation : IGeolocator
    {
        public double DesiredAccuracy { get; set; } = 100;
        public bool IsGeolocationAvailable => true;
        public bool IsGeolocationEnabled => true;

        /// <summary>
        /// The timeout is ignored and the task is already complete. Accuracy, altitude, heading and
        /// speed stay 0, unlike a real fix from the plugin.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null) =>
            Task.FromResult(new Position
            {
                Timestamp = DateTimeOffset.Now,
                Latitude = CrossGeolocator.HostLatitude,
                Longitude = CrossGeolocator.HostLongitude
            });
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }

    public class Position
    {
        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double AltitudeAccuracy { get; set; }
        public double Accuracy { get; set; }
        public double Heading { get; set; }
        public double Speed { get; set; }
    }
}
