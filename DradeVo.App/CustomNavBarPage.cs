using Xamarin.Forms;

namespace DradeVo.App
{
    /// <summary>
    /// Page topped by the CustomNavBar (menu and settings icons). RootPage shows an empty page in
    /// its place when one is launched from the side menu.
    /// </summary>
    public class CustomNavBarPage : ContentPage
    {
        public CustomNavBarPage()
        {
            Content = new CustomNavBar();
        }
    }
}
