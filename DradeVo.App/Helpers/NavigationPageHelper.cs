/*
 * Wraps a page in a NavigationPage whose bar shows white text on the #003865 background colour.
 */
using Xamarin.Forms;

namespace DradeVo.App.Helpers
{
    public static class NavigationPageHelper
    {
        public static NavigationPage Create(Page page)
        {
            var res = new NavigationPage(page);
            res.BarTextColor = Color.White;
            res.BarBackgroundColor = Color.FromHex("#003865");
            return res;
        }
    }
}
