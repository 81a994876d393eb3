// Stand-in for Xam.Plugins.DownloadManager (Plugin.DownloadManager, not served): a download really fetches the
// file with HttpClient into a folder under the temp directory, in the background, as the platform's download
// manager does.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Plugin.DownloadManager.Abstractions;

namespace Plugin.DownloadManager
{
    public static class CrossDownloadManager
    {
        /// <summary>Folder the downloads are saved in.</summary>
        public static string DownloadFolder { get; set; } = Path.Combine(Path.GetTempPath(), "dradevo-downloads");

        /// <summary>Told of each download once it has completed or failed; when not set, a line is written to the console.</summary>
        public static Action<IDownloadFile> HostDownloadFinished { get; set; }

        static readonly IDownloadManager current = new DownloadManagerImplementation();

        public static IDownloadManager Current => current;
    }

    class DownloadManagerImplementation : IDownloadManager
    {
        static readonly HttpClient cliente = new HttpClient();

        public IDownloadFile CreateDownloadFile(string url) => new DownloadFile(url);

        /// <summary>
        /// Here mobileNetworkAllowed is ignored, while the plugin uses it to keep a download off
        /// the mobile network. The download starts at once on a pool thread.
        /// </summary>
        public void Start(IDownloadFile file, bool mobileNetworkAllowed = true)
        {
            var archivo = (DownloadFile)file;
            archivo.Status = DownloadFileStatus.PENDING;
            Task.Run(() => Descargar(archivo));
        }

        static async Task Descargar(DownloadFile archivo)
        {
            try
            {
                archivo.Status = DownloadFileStatus.RUNNING;
                using (var respuesta = await cliente.GetAsync(archivo.Url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    respuesta.EnsureSuccessStatusCode();
                    Directory.CreateDirectory(CrossDownloadManager.DownloadFolder);
                    var ruta = Path.Combine(CrossDownloadManager.DownloadFolder, NombreArchivo(archivo.Url));
                    using (var origen = await respuesta.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using (var destino = File.Create(ruta))
                        await origen.CopyToAsync(destino).ConfigureAwait(false);
                    archivo.DestinationPathName = ruta;
                }
                archivo.Status = DownloadFileStatus.COMPLETED;
            }
            catch (Exception ex)
            {
                archivo.StatusDetails = ex.Message;
                archivo.Status = DownloadFileStatus.FAILED;
            }

            var aviso = CrossDownloadManager.HostDownloadFinished;
            if (aviso != null)
                aviso(archivo);
            else
                Console.WriteLine(archivo.Status == DownloadFileStatus.COMPLETED
                    ? $"Download complete: {archivo.Url} -> {archivo.DestinationPathName}"
                    : $"Download failed: {archivo.Url} ({archivo.StatusDetails})");
        }

        static string NombreArchivo(string url)
        {
            var nombre = Uri.TryCreate(url, UriKind.Absolute, out var uri) ? Path.GetFileName(uri.LocalPath) : null;
            if (string.IsNullOrEmpty(nombre))
                nombre = "descarga";
            nombre = new string(nombre.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            // Keep earlier downloads of the same name.
            return $"{DateTime.Now:yyyyMMddHHmmssfff}_{nombre}";
        }
    }

    class DownloadFile : IDownloadFile
    {
        DownloadFileStatus status = DownloadFileStatus.INITIALIZED;
        string destinationPathName;
        string statusDetails;

        public DownloadFile(string url) => Url = url;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Url { get; }

        public DownloadFileStatus Status { get => status; set => Cambiar(ref status, value); }
        public string StatusDetails { get => statusDetails; set => Cambiar(ref statusDetails, value); }
        public string DestinationPathName { get => destinationPathName; set => Cambiar(ref destinationPathName, value); }

        void Cambiar<T>(ref T campo, T valor, [CallerMemberName] string nombre = null)
        {
            campo = valor;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nombre));
        }
    }
}

namespace Plugin.DownloadManager.Abstractions
{
    public interface IDownloadManager
    {
        IDownloadFile CreateDownloadFile(string url);
        void Start(IDownloadFile file, bool mobileNetworkAllowed = true);
    }

    public interface IDownloadFile : INotifyPropertyChanged
    {
        string Url { get; }
        DownloadFileStatus Status { get; }
        string StatusDetails { get; }
        string DestinationPathName { get; }
    }

    /// <summary>
    /// The plugin's status enum also has PAUSED and CANCELED, so these members' numeric values
    /// differ from it; nothing here ever sets a file to those states.
    /// </summary>
    public enum DownloadFileStatus
    {
        INITIALIZED,
        PENDING,
        RUNNING,
        COMPLETED,
        FAILED
    }
}
