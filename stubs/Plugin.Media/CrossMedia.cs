// Stand-in for Xam.Plugin.Media (Plugin.Media, not served): there is no camera or gallery here, so taking
// or picking a photo hands over the image file the host names (none named = the user cancelled).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        /// <summary>Photo file that "take" and "pick" return; null makes them return null, as a cancelled pick does.</summary>
        public static string HostPhotoPath { get; set; }

        static readonly IMedia current = new MediaImplementation();

        public static IMedia Current => current;
    }

    class MediaImplementation : IMedia
    {
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(ArchivoDelHost());

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(ArchivoDelHost());

        static MediaFile ArchivoDelHost()
        {
            var ruta = CrossMedia.HostPhotoPath;
            if (string.IsNullOrEmpty(ruta))
                return null;
            if (!File.Exists(ruta))
                throw new FileNotFoundException("The photo named by CrossMedia.HostPhotoPath does not exist.", ruta);
            var bytes = File.ReadAllBytes(ruta);
            return new MediaFile(ruta, () => new MemoryStream(bytes, false));
        }
    }
}
