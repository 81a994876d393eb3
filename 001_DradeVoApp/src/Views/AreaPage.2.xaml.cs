using DradeVo.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Model;
using InTheHand.Forms;

namespace DradeVo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AreaPage : ContentPage
	{
	}
}
