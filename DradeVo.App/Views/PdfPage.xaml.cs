/*
 * Shows a PDF from a URL in a full-screen web view, through a bundled pdf.js viewer on Android and
 * directly elsewhere.
 */
#pragma warning disable CS1591
#pragma warning disable CS0612

using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PdfPage : ContentPage
	{
		public PdfPage(string url)
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();

			if (Device.RuntimePlatform == "Android")
			{
				// The URL is encoded so that any ? or & in it stays inside the viewer's file
				// parameter.
				PdfView.Source = $"file:///android_asset/pdfjs/web/viewer.html?file={WebUtility.UrlEncode(url)}";
			}
			else
			{
				PdfView.Source = url;
			}

			// The loading indicator shows during every navigation, including links followed inside
			// the viewer.
			PdfView.Navigating += (sender, args) => Loading.IsVisible = true;
			PdfView.Navigated += (sender, args) => Loading.IsVisible = false;
		}
	}
}
