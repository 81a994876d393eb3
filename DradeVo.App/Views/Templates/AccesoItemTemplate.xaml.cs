/*
 * Code-behind for a reusable view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccesoItemTemplate : ContentView
	{
		public AccesoItemTemplate ()
		{
			// Builds the controls declared in the paired XAML.
			InitializeComponent ();
		}
	}
}
