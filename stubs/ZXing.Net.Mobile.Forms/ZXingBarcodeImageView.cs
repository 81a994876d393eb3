// Stand-in for ZXing.Net.Mobile.Forms (not served): an Image that shows BarcodeValue as a barcode, drawn with
// the served ZXing.Net and handed to Xamarin.Forms as a PNG stream.
using System.IO;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeValueProperty =
            BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null,
                propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Dibujar());

        public static readonly BindableProperty BarcodeFormatProperty =
            BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE,
                propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Dibujar());

        public static readonly BindableProperty BarcodeOptionsProperty =
            BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null,
                propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Dibujar());

        public string BarcodeValue
        {
            get => (string)GetValue(BarcodeValueProperty);
            set => SetValue(BarcodeValueProperty, value);
        }

        public BarcodeFormat BarcodeFormat
        {
            get => (BarcodeFormat)GetValue(BarcodeFormatProperty);
            set => SetValue(BarcodeFormatProperty, value);
        }

        public EncodingOptions BarcodeOptions
        {
            get => (EncodingOptions)GetValue(BarcodeOptionsProperty);
            set => SetValue(BarcodeOptionsProperty, value);
        }

        /// <summary>
        /// Every change to value, format or options redraws at once by putting a new PNG into
        /// Image.Source. The public control draws through a platform renderer instead.
        /// </summary>
        void Dibujar()
        {
            if (string.IsNullOrEmpty(BarcodeValue))
            {
                Source = null;
                return;
            }
            var escritor = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat,
                Options = BarcodeOptions ?? new EncodingOptions()
            };
            var pixeles = escritor.Write(BarcodeValue);
            var png = Png.DesdeBgra(pixeles.Pixels, pixeles.Width, pixeles.Height);
            Source = ImageSource.FromStream(() => new MemoryStream(png, false));
        }
    }
}
