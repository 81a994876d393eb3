/*
 * Code-behind for a reusable content view whose layout is declared in compiled XAML markup.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AreaSinHijosItemTemplate : ContentView
	{
		public AreaSinHijosItemTemplate()
		{
			InitializeComponent();
		}
	}
}
