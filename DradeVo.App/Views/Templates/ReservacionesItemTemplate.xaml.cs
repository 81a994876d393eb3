/*
 * Code-behind for a XAML content view whose markup is compiled and loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ReservacionesItemTemplate : ContentView
	{
		public ReservacionesItemTemplate ()
		{
			// Builds the controls from the XAML; named elements stay null until this returns.
			InitializeComponent ();
		}
	}
}
