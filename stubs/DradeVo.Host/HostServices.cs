// Stands in for the Android head's own services: the DependencyService implementations of the app's
// platform interfaces (IShare, DeviceSize) and the server addresses the head would configure.
using System.Collections.Generic;
using System.Linq;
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
            Plugin.Screenshot.CrossScreenshot.HostCapture = CaptureScreen;
        }

        /// <summary>The screen as an image: the barcode shown on the current page (the part of the screen that is shared).</summary>
        byte[] CaptureScreen() => Ui.Invoke(() =>
        {
            var page = Chain().LastOrDefault();
            var source = (page == null ? Enumerable.Empty<Element>() : Walk(page)).OfType<ZXing.Net.Mobile.Forms.ZXingBarcodeImageView>()
                .Select(v => v.Source).OfType<StreamImageSource>().FirstOrDefault();
            if (source == null) return new byte[0];
            using (var stream = source.Stream(System.Threading.CancellationToken.None).GetAwaiter().GetResult())
            using (var copy = new System.IO.MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        });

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
            // The app passes no image on Android: the head's share sheet captures the screen itself.
            image = image ?? Plugin.Screenshot.CrossScreenshot.Current.CaptureAsync().GetAwaiter().GetResult();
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
