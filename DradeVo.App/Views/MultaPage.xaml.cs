/*
 * Builds a page for the given notification id whose view model supplies the bound data, and keeps
 * an indicator label in step with it. The label is set from the first image once the view model
 * reports Multa, then from each carousel position the user selects; the button opens Multa's
 * UrlPfd address.
 */
using System;
using System.ComponentModel;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Common;
using CarouselView.FormsPlugin.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultaPage : ContentPage
    {
        MultaViewModel _vm;
        public MultaPage(long idNotificacion)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            _vm = new MultaViewModel(idNotificacion);
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;

        }

        void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes, or a Multa still null, leave the label unchanged.
            if (e.PropertyName == "Multa" && _vm.Multa != null)
            {

                // With no images the label reads "0/0".
                LblIndicador.RoundedLabelText = _vm.Multa.Images.Count > 0 ? _vm.Multa.Images[0].Indicador : "0/0";
            }
        }

        private void CvImages_OnPositionSelected(object sender, SelectedPositionChangedEventArgs e)
        {
            // The position is turned into text and parsed back to an int to index Images, so Multa
            // must already be loaded.
            LblIndicador.RoundedLabelText = _vm.Multa.Images[int.Parse(e.SelectedPosition.ToString())].Indicador;
        }

        private void GradientButtonSec_OnClicked(object sender, EventArgs e)
        {
            // Both platform branches open the same URI.
            Device.OnPlatform(iOS: () =>
            {
                Device.OpenUri(new Uri(_vm.Multa.UrlPfd));
            }, Android: () =>
            {
                Device.OpenUri(new Uri(_vm.Multa.UrlPfd));
            });
        }
    }
}
