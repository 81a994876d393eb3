using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using DradeVo.App.Views.Common;


namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicioPage : ContentPage
    {
        public ServicioPage()
        {
            InitializeComponent();
#pragma warning disable CS0618 // Type or member is obsolete
            MainLabelNavigation.SetIsVisibleMenu(this, false);
#pragma warning restore CS0618 // Type or member is obsolete
        }

        string actualId;
        string urlVideo;
        string urlWEb;

        public ServicioPage(string id)
        {
            InitializeComponent();

            actualId = id;
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new InformgooglemapasPage(urlWEb, _lblNOmbre.Text));
        }
    }
}
