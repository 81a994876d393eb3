// Stand-in for Xam.Plugin.Screenshot (Plugin.Screenshot, not served): the screen belongs to the host, which
// supplies the capture (the app calls it only when RuntimePlatform is iOS).
using System;
using System.Threading.Tasks;

namespace Plugin.Screenshot
{
    public interface IScreenshot
    {
        Task<byte[]> CaptureAsync();
    }

    public static class CrossScreenshot
    {
        /// <summary>Returns the image of the screen; when not set the capture is empty.</summary>
        public static Func<byte[]> HostCapture { get; set; }

        static readonly IScreenshot current = new ScreenshotImplementation();

        public static IScreenshot Current => current;
    }

    class ScreenshotImplementation : IScreenshot
    {
        public Task<byte[]> CaptureAsync() => Task.FromResult(CrossScreenshot.HostCapture?.Invoke() ?? new byte[0]);
    }
}
