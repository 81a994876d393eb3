/*
 * Lets the user scan a QR, EAN-8 or EAN-13 code and hands the decoded text to the view model for
 * validation. The constructor hides the navigation bar, binds the view model and sizes the buttons
 * by device type. A click pushes a ZXing scanner page, and the first result stops scanning, pops
 * that page and then awaits ValidarQr, showing any exception in an alert.
 */
using System;
using System.Collections.Generic;
using DradeVo.App.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace DradeVo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SoftRestaurantLectorQrPage : ContentPage
	{
        private SoftRestaurantLectorQrViewModel _vm;
		public SoftRestaurantLectorQrPage()
		{
		    NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent ();
			_vm = new SoftRestaurantLectorQrViewModel();
			BindingContext = _vm;
            // Idioms other than phone and tablet keep the button heights set in XAML.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                BtnLeerQr.HeightRequest = 40;
                BtnAbrirCuenta.HeightRequest = 40;
            }
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                BtnLeerQr.HeightRequest = 60;
                BtnAbrirCuenta.HeightRequest = 60;
            }
        }

        private async void BtnLeerQr_OnClicked(object sender, EventArgs e)
        {
            MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions()
            {
                AutoRotate = false,
                TryHarder = true,
                PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.EAN_8, BarcodeFormat.EAN_13, BarcodeFormat.QR_CODE }
            };
            var scanPage = new ZXingScannerPage(options);
            await Navigation.PushAsync(scanPage);
            scanPage.OnScanResult += (result) =>
            {
                // Stops scanning at once so the same code does not raise further results while the
                // page is being popped.
                scanPage.IsScanning = false;
                // Navigation and alerts are run on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        var code = result.Text.ToString();
                        // Pops the scanner before validating, so any error alert appears on this
                        // page rather than on the scanner.
                        await Navigation.PopAsync();
                        await _vm.ValidarQr(code);
                    }
                    catch (Exception exception)
                    {
                        await DisplayAlert("Error", exception.Message, "Ok");
                    }
                });
            };
		}
	}
}
