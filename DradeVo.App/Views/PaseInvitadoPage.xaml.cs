/*
 * Code-behind for one guest pass: it creates a PaseInvitadoViewModel for the id, binds to it, and
 * reacts to its PropertyChanged notifications to close the page or sync the heart icon. The page's
 * own Favorito flag mirrors vm.PaseInvitado.Favorito; tapping the icon flips both and calls
 * MakeFavoritos. The share actions load localized strings and attach a screenshot on iOS only.
 * Renewal either runs RenovarCommand directly in same-day mode or shows a date panel whose end
 * date is limited to ten days after the start, then passes the range to Renovar.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Resources;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Plugin.Multilingual;
using Plugin.Screenshot;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    public partial class PaseInvitadoPage : ContentPage
    {
        private PaseInvitadoViewModel vm;
        /// <summary>
        /// Stays false until a "PaseInvitado" notification sets it from the loaded pass.
        /// </summary>
        bool Favorito = false;

        public PaseInvitadoPage(long idPaseInvitado)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            vm = new PaseInvitadoViewModel(idPaseInvitado);
            vm.PropertyChanged += Vm_PropertyChanged;

            BindingContext = vm;

            // Clearing Active on disappear stops a later "Close" notification from popping a page
            // that is no longer showing.
            this.Disappearing += QrPage_Disappearing;

            TapGestureRecognizer tapGestureRecognizerFav = new TapGestureRecognizer();
            tapGestureRecognizerFav.Tapped += (s, e) =>
            {
                if (Favorito)
                {
                    FavIcon.Text = DradeVo.App.Icon.FAHeartO;
                    Favorito = false;

                    vm.PaseInvitado.Favorito = false;

                    vm.MakeFavoritos();
                }
                else
                {
                    FavIcon.Text = DradeVo.App.Icon.FAHeart;
                    Favorito = true;

                    vm.PaseInvitado.Favorito = true;

                    vm.MakeFavoritos();
                }
            };
            FavIcon.GestureRecognizers.Add(tapGestureRecognizerFav);


            ImagenZona.Source = Settings.LogoZona;
        }

        private void QrPage_Disappearing(object sender, EventArgs e)
        {
            vm.Active = false;
        }


        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Close")
            {
                // "Close" pops only while the page is active, whereas "CloseError" below pops
                // unconditionally.
                if (vm.Active) Navigation.PopAsync();
            }

            if (e.PropertyName == "CloseError")
            {
                Navigation.PopAsync();
            }

            if (e.PropertyName == "PaseInvitado")
            {
                // Comparing with true means anything other than true shows the empty heart and
                // leaves the flag false.
                FavIcon.Text = vm.PaseInvitado.Favorito == true ? DradeVo.App.Icon.FAHeart : DradeVo.App.Icon.FAHeartO;
                Favorito = vm.PaseInvitado.Favorito == true;
            }
        }

        private async void MenuItem_OnClicked(object sender, EventArgs e)
        {
            // Strings come from AppResources in the assembly holding TranslateExtension, in the
            // culture CrossMultilingual reports.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    // iOS shares screenshot bytes, Android passes null for the image, and other
                    // platforms fall through the switch without sharing.
                    var imageStreamiOS = new MemoryStream(await CrossScreenshot.Current.CaptureAsync());
                    await DependencyService.Get<IShare>().Show("DradeVo - " + vm.Titulo, "DradeVo - " + resmgr.GetString("PasedeInvitado", ci), imageStreamiOS.ToArray());
                    break;
                case Device.Android:
                    await DependencyService.Get<IShare>().Show("DradeVo - " + vm.Titulo, "DradeVo - " + resmgr.GetString("PasedeInvitado", ci), null);
                    break;
            }
        }

        private async void MainLabelN_Clicked(object sender, EventArgs e)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            var action = await DisplayActionSheet(resmgr.GetString("Opciones", ci), resmgr.GetString("CancelarMin", ci), null, resmgr.GetString("CompartirMin", ci));
            // The chosen button text is matched against the localized share label, so cancelling
            // or dismissing the sheet does nothing.
            if (action == resmgr.GetString("CompartirMin", ci))
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        var imageStreamiOS = new MemoryStream(await CrossScreenshot.Current.CaptureAsync());
                        await DependencyService.Get<IShare>().Show("DradeVo - " + resmgr.GetString("PasedeInvitado", ci), "DradeVo - " + resmgr.GetString("PasedeInvitado", ci), imageStreamiOS.ToArray());
                        break;
                    case Device.Android:
                        await DependencyService.Get<IShare>().Show("DradeVo - " + resmgr.GetString("PasedeInvitado", ci), "DradeVo - " + resmgr.GetString("PasedeInvitado", ci), null);
                        break;
                }
            }
        }

        private void DpFecha_OnDateSelected(object sender, DateChangedEventArgs e)
        {
            if (sender is DatePicker dpFrom)
            {
                var d = dpFrom.Date;
                // The order of the two assignments keeps MinimumDate no later than MaximumDate at
                // every step. Example: with an end range of the 5th to the 15th, picking the 20th
                // takes the else branch, which first raises the maximum to the 30th and only then
                // the minimum to the 20th; picking the 3rd lowers the minimum first.
                if (d < DpFechaFin.MinimumDate)
                {
                    DpFechaFin.MinimumDate = d;
                    DpFechaFin.MaximumDate = d.AddDays(10);
                }
                else
                {
                    DpFechaFin.MaximumDate = d.AddDays(10);
                    DpFechaFin.MinimumDate = d;
                }
            }
        }

        private void CancelarRenovacion_OnClicked(object sender, EventArgs e)
        {
            RenovacionView.IsVisible = false;
        }

        private void ShowRenovacionModal_OnClicked(object sender, EventArgs e)
        {
            // Same-day mode renews immediately without showing the date panel.
            if (Settings.IdModalidadDuracionPasesInvitado == (int)Enumerators.ModalidadDuracionPasesInvitado.MismoDia)
            {
                vm.RenovarCommand.Execute(null);
            }
            else
            {
                // The start may be as early as yesterday while the end starts from today, and both
                // pickers are reset to today each time the panel opens.
                DpFecha.MinimumDate = DateTime.Today.AddDays(-1);
                DpFechaFin.MinimumDate = DateTime.Today;
                DpFecha.Date = DateTime.Today;
                DpFechaFin.Date = DateTime.Today;
                RenovacionView.IsVisible = true;
            }
        }

        private void RenovarButton_OnClicked(object sender, EventArgs e)
        {
            RenovacionView.IsVisible = false;
            // The dates are read after the panel is hidden; MismoDia is false because an explicit
            // range is sent.
            var fecha = DpFecha.Date;
            var fechafin = DpFechaFin.Date;
            vm.Renovar(new PaseInvitadoRenovacion
            {
                MismoDia = false,
                Fecha = fecha,
                FechaFin = fechafin
            });
        }
    }
}
