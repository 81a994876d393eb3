using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using InTheHand.Forms;

namespace DradeVo.App.Views
{
	public partial class AreaPage : ContentPage
	{
	}
}
