using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using Newtonsoft.Json;

namespace DradeVo.App.Helpers
{
    /// <summary>
    /// Work done for the member (IdSocio) app while it is offline: QR readings kept on the device
    /// are sent when there is a connection, and policy documents are kept on the device by name.
    /// </summary>
    public class OfflineHelpers
    {
        static readonly string Carpeta = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        static readonly string ArchivoLecturas = Path.Combine(Carpeta, "lecturasqr.json");

        /// <summary>Sends the pending readings (POST LecturasQrApi) and forgets them once accepted.</summary>
        public async Task<bool> SincronizarLecturasQr()
        {
            var lecturas = LeerLecturas();
            if (lecturas.Count == 0)
                return true;

            var model = new ModelBase<int>("LecturasQrApi", 2560000);
            var result = await model.PostAsync(lecturas);
            if (result.Error)
                return false;

            File.Delete(ArchivoLecturas);
            return true;
        }

        /// <summary>
        /// Asks the server for the address of the named policy (GET PolizasApi?nombre) and keeps
        /// the file on the device; returns its local path, or null when it could not be had.
        /// </summary>
        public async Task<string> ObtenerPolizaByName(string name)
        {
            var model = new ModelBase<string>("PolizasApi", 2560000);
            var result = await model.GetAsync(new Dictionary<string, object> { { "nombre", name } });
            if (result.Error || string.IsNullOrWhiteSpace(result.Result))
                return null;

            try
            {
                using (var client = new HttpClient())
                {
                    var bytes = await client.GetByteArrayAsync(result.Result);
                    var ruta = Path.Combine(Carpeta, name + Path.GetExtension(new Uri(result.Result).AbsolutePath));
                    File.WriteAllBytes(ruta, bytes);
                    return ruta;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        List<LecturaQr> LeerLecturas()
        {
            if (!File.Exists(ArchivoLecturas))
                return new List<LecturaQr>();
            return JsonConvert.DeserializeObject<List<LecturaQr>>(File.ReadAllText(ArchivoLecturas)) ?? new List<LecturaQr>();
        }

        class LecturaQr
        {
            public string Codigo { get; set; }
            public DateTime Fecha { get; set; }
        }
    }
}
