using DradeVo.App.Helpers;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // The year comes from the device clock each time the page is constructed.
            this.MainText.Text = $"{DateTime.Now.Year} © DradeVo";
            this.ImageZona.Source = Settings.LogoZona;
            this.FenrelorLogo.GestureRecognizers.Add(new TapGestureRecognizer(async (view) => {
                await this.Navigation.PushAsync(new WebViewPage("Fenrelor Robotics", "http://www.zionrobotics.example", true));
            }));
            this.Soporte.GestureRecognizers.Add(new TapGestureRecognizer(async (view) => {
                Device.OpenUri(new Uri("mailto:soporte@vellaro.example"));
            }));
            // Shows the installed version from Xamarin.Essentials with a "v" prefix, so version
            // 1.2 displays as v1.2.
            this.LabelVersion.Text = "v" + VersionTracking.CurrentVersion;
        }
    }
}
