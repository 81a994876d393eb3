/*
 * Displays the zone's PDF in a WebView through an embedded viewer, with a loading indicator shown
 * while navigating. When the page disappears, OnDisappearing broadcasts "CartaClose" carrying
 * whether the accept button was pressed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Helpers;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartaResponsivaPage : ContentPage
    {
        /// <summary>
        /// Stays false unless the accept button is pressed.
        /// </summary>
        private bool acepto = false;
      
        public CartaResponsivaPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            Loading.IsVisible = true;
            UrlWebViewSource source = new UrlWebViewSource();
            // Settings.IdZona selects which zone's PDF is loaded.
            source.Url = $"https://docs.google.com/gview?embedded=true&url=https://storage.example/documentos/{Settings.IdZona}/CartaResponsiva.pdf";
            WebViewView.Source = source;

            WebViewView.Navigating += (object sender, WebNavigatingEventArgs args) =>
            {
                Loading.IsVisible = true;
            };

            WebViewView.Navigated += (object sender, WebNavigatedEventArgs args) =>
            {
                Loading.IsVisible = false;
            };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs on any disappearance, including back navigation, so listeners receive false
            // unless acceptance came first.
            MessagingCenter.Send<CartaResponsivaPage,bool>(this, "CartaClose", this.acepto);
        }

        private void GradientButton_OnClicked(object sender, EventArgs e)
        {
            // Set before popping so OnDisappearing sends true.
            acepto = true;
            Navigation.PopAsync();
        }

        private void GradientButtonSec_OnClicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }     
    }
}
