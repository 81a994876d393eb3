/*
 * Code-behind for a reusable view whose content is defined in XAML and built by
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DradeVo.App.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StopAudioButton : ContentView
    {
    public StopAudioButton()
    {
        InitializeComponent();
    }
}
}
