using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.ViewModels;

namespace DradeVo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ComunicadosPage : ContentPage
	{
		public ComunicadosPage ()
		{
			InitializeComponent ();
		}
	}
}
