/*
 * A content page built from compiled XAML, whose constructor turns off the navigation bar and then
 * loads the XAML-defined layout.
 */
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
	[XamlCompilationAttribute(XamlCompilationOptions.Compile)]
	public partial class InicioPage : global::Xamarin.Forms.ContentPage
	{
		public InicioPage()
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent ();
		}
	}
}
