/*
 * Page without a navigation bar that plays a video by setting the Media element's source from the
 * stored string.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DradeVo.App.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPage : ContentPage
    {
        string _video;
        public VideoPage(string video)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _video = video;
            SetSource();

        }
        public async Task SetSource()
        {
            // A null string or one that isn't an absolute URI makes the Uri constructor throw.
            Media.Source = new System.Uri(_video);
        }

    }
}
