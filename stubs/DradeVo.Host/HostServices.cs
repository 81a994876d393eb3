// Stands in for the Android head's own services: the DependencyService implementations of the app's
// platform interfaces (IShare, DeviceSize) and the server addresses the head would configure.
using System.Collections.Generic;
using System.Threading.Tasks;
using DradeVo.App;
using DradeVo.App.Helpers;
using Xamarin.Forms;

namespace DradeVo.Host
{
    public sealed partial class FormsHost
    {
        /// <summary>What the app shared through IShare, in order.</summary>
        public List<HostShare.Item> Shared { get; } = new List<HostShare.Item>();

        partial void RegisterAppServices()
        {
            DependencyService.RegisterSingleton<IShare>(new HostShare(this));
            DependencyService.RegisterSingleton<DeviceSize>(new HostDeviceSize());
        }

        /// <summary>Points every server address of the app at the server at baseUrl (e.g. "http://127.0.0.1:5080").</summary>
        public static void PointAt(string baseUrl)
        {
            baseUrl = baseUrl.TrimEnd('/');
            Settings.ApiUri = Settings.VellaroApiUri = baseUrl + "/api/";
            Settings.TokenUri = Settings.VellaroTokenUri = baseUrl + "/token";
            Settings.SignalrUri = Settings.VellaroSignalrUri = baseUrl + "/signalr";
            Settings.VellaroBackofficeUri = baseUrl + "/";
        }
    }

    /// <summary>The share sheet: records what it is given and prints it.</summary>
    public sealed class HostShare : IShare
    {
        public sealed class Item
        {
            public string Title, Message;
            public byte[] Image;
        }

        readonly FormsHost _host;
        public HostShare(FormsHost host) { _host = host; }

        public Task Show(string title, string message, byte[] image)
        {
            lock (_host.Shared) _host.Shared.Add(new Item { Title = title, Message = message, Image = image });
            _host.Log.WriteLine($"share: {title} / {message}" + (image == null ? "" : $" (+ image, {image.Length} bytes)"));
            return Task.CompletedTask;
        }
    }

    /// <summary>The phone's screen in pixels.</summary>
    public sealed class HostDeviceSize : DeviceSize
    {
        public int WidthPixels => (int)Device.Info.PixelScreenSize.Width;
        public int HeightPixels => (int)Device.Info.PixelScreenSize.Height;
    }
}
