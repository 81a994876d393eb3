/*
 * Binds the profile page to a new PerfilViewModel, lets a tap on the avatar choose camera or
 * gallery through a localized action sheet, and opens the password change page modally.
 */
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PerfilPage : ContentPage
    {
        private PerfilViewModel _vm;
        public PerfilPage()
        {
            // The tap handler captures this resource manager and culture, so the sheet's labels
            // and the strings compared against the choice come from the same lookup.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            NavigationPage.SetHasNavigationBar(this,false);
            InitializeComponent();

            
            _vm = new PerfilViewModel();
            BindingContext = _vm;
            avatar.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                var action = await DisplayActionSheet(resmgr.GetString("SeleccionarFoto",ci), resmgr.GetString("CancelarMin", ci), null, resmgr.GetString("Cámara", ci), resmgr.GetString("Galería",ci));
                // Cancelling or dismissing the sheet matches neither label, so nothing happens.
                if (action == resmgr.GetString("Cámara", ci))
                    _vm.TakePicture();
                if (action == resmgr.GetString("Galería", ci))
                    _vm.PickPicture();
               

            }));

        }
        private void CambiarPassword_OnClicked(object sender, EventArgs e)
        {
            // Opens the page only if no ChangePasswordPage is already on the normal or modal
            // stack, so repeated taps don't open duplicates.
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(ChangePasswordPage)))
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(ChangePasswordPage)))
                {
                    Navigation.PushModalAsync(NavigationPageHelper.Create(new ChangePasswordPage()));
                }
        }
    }
}
