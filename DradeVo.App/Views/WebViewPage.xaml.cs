/*
 * Shows a URL in a web view on a page without a navigation bar, titled with the given name, with a
 * loading indicator during navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage(string nombre, string url,bool hasIsLoading=true)
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            MainLabelNavigation.LabelText = nombre;
            WebViewView.Source = url;
            // With hasIsLoading false the indicator is never shown, though Navigated still hides
            // it after every navigation.
            WebViewView.Navigating += (sender, e) => {
                if(hasIsLoading)
                {
                    Loading.IsVisible = true;

                }
            };
            WebViewView.Navigated += (sender, e) => {
                Loading.IsVisible = false;
            };
        }
    }
}
