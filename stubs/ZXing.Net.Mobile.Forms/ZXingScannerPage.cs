// Stand-in for ZXing.Net.Mobile.Forms (not served): the scanner page. There is no camera here, so on appearing
// it reads the image file the host names with the served ZXing.Net and raises OnScanResult with what it finds.
using System;
using System.IO;
using Xamarin.Forms;
using ZXing.Common;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        /// <summary>Image (PNG, PGM or PPM) the "camera" sees; the host or the tests set it before the page appears.</summary>
        public static string HostImagePath { get; set; }

        readonly MobileBarcodeScanningOptions options;
        ScanResultDelegate onScanResult;
        Result pendiente;

        public ZXingScannerPage(MobileBarcodeScanningOptions options = null)
        {
            this.options = options ?? new MobileBarcodeScanningOptions();
        }

        public bool IsScanning { get; set; }

        // The app subscribes only after pushing the page; a code read before that is handed over on subscribing.
        public event ScanResultDelegate OnScanResult
        {
            add
            {
                onScanResult += value;
                var r = pendiente;
                pendiente = null;
                if (r != null)
                    value(r);
            }
            remove => onScanResult -= value;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsScanning = true;
            var ruta = HostImagePath;
            if (string.IsNullOrEmpty(ruta))
                return;
            // Read at once on the UI thread, so the host sees the scan as work the app is doing.
            var resultado = Leer(ruta);
            if (resultado == null)
                return;
            if (onScanResult == null)
                pendiente = resultado;
            else
                onScanResult(resultado);
        }

        Result Leer(string ruta)
        {
            var gris = Png.LeerGris(File.ReadAllBytes(ruta), out int ancho, out int alto);
            var lector = new BarcodeReaderGeneric
            {
                AutoRotate = options.AutoRotate ?? false,
                Options = new DecodingOptions
                {
                    TryHarder = options.TryHarder ?? false,
                    PossibleFormats = options.PossibleFormats
                }
            };
            return lector.Decode(new RGBLuminanceSource(gris, ancho, alto, RGBLuminanceSource.BitmapFormat.Gray8));
        }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public bool? AutoRotate { get; set; }
        public bool? TryHarder { get; set; }
        public System.Collections.Generic.List<BarcodeFormat> PossibleFormats { get; set; }
    }
}
