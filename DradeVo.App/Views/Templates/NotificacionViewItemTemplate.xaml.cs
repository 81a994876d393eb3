/*
 * Content view whose layout is compiled from its XAML at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace  DradeVo.App.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificacionViewItemTemplate : ContentView
	{
		public NotificacionViewItemTemplate()
		{
			// Creates the XAML-declared child elements.
			InitializeComponent();
		}
	}
}
