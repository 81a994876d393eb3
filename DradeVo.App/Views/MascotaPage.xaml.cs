/*
 * Shows one pet record from a MascotaViewModel, built from an optional record id and used as the
 * binding context. Tapping the image button offers a choice between camera and gallery, tapping
 * the pet image opens Foto1 on its own page, and the certificate handler opens the record's
 * certificate address.
 */
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MascotaPage : ContentPage
    {
        MascotaViewModel _vm;

        public MascotaPage(long? idRegistro = null)
        {
            // Strings and culture are read once here; the tap handler below reuses them for both
            // the sheet labels and the answer checks.
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            _vm = new MascotaViewModel(idRegistro);
            BindingContext = _vm;

            BtnImg1.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                var action = await DisplayActionSheet(resmgr.GetString("SeleccionarFoto", ci), resmgr.GetString("CancelarMin", ci), null, resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                // The answer is compared with the same localized strings shown in the sheet, so
                // Cancel or a dismissal matches neither branch.
                if (action == resmgr.GetString("Cámara", ci)) { _vm.TakePicture(); }
                if (action == resmgr.GetString("Galería", ci)) { _vm.PickPicture(); }
            }));

            var tap = new TapGestureRecognizer();
            tap.Tapped += async (s, e) => {
                // Foto1 is read when the tap happens, so a newly taken or picked photo is the one
                // opened.
                await Navigation.PushAsync(new Views.Common.ImagenPage(_vm.Mascota.Foto1));
            };
            ImgMascota.GestureRecognizers.Add(tap);
        }

        async void BtnImg_Clicked(object sender, EventArgs e)
        {
        }

        void FileCertificado_OnClicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri(_vm.Mascota.UrlCertificado));
        }
    }
}
