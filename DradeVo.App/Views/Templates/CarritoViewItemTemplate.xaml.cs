/*
 * Code-behind for a reusable content view that builds its layout from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarritoViewItemTemplate : ContentView
	{
		public CarritoViewItemTemplate()
		{
			InitializeComponent();
		}
	}
}
