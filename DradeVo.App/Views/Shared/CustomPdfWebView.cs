using Xamarin.Forms;

namespace DradeVo.App.Views.Shared
{
    /// <summary>
    /// WebView that shows a PDF document (PdfPage points it at the viewer or the file URL).
    /// </summary>
    public class CustomPdfWebView : WebView
    {
    }
}
