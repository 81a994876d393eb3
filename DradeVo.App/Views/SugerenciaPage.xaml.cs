/*
 * Sets up a page with its navigation bar hidden, bound to a new NuevaSugerenciaViewModel whose
 * Close change notification pops the page. Tapping ImagenIncidente or Camara shows a localized
 * action sheet, and the chosen option calls TakePicture or PickPicture on the view model. Tapping
 * LabelDescripcion moves focus to EntryDescripcion.
 */
using System;
using System.Reflection;
using System.Resources;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SugerenciaPage : ContentPage
    {
        private readonly NuevaSugerenciaViewModel _vm;

        public SugerenciaPage()
        {
            // The resource manager and culture are captured once here; the tap handlers below look
            // the strings up again on each tap.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            NavigationPage.SetHasNavigationBar(this, false);
            _vm = new NuevaSugerenciaViewModel();
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
            // Must run before the gesture setup below, because ImagenIncidente, Camara,
            // LabelDescripcion and EntryDescripcion come from the XAML and are only assigned here.
            InitializeComponent();

            ImagenIncidente.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                var options = new[] { resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci) };
                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), options);

                // Cancel or dismissing the sheet gives a result that matches neither option, so
                // neither method runs.
                if (action == resmgr.GetString("Cámara", ci)) _vm.TakePicture();
                if (action == resmgr.GetString("Galería", ci)) _vm.PickPicture();
            }));

            Camara.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                var options = new[] { resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci) };
                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), options);

                if (action == resmgr.GetString("Cámara", ci)) _vm.TakePicture();
                if (action == resmgr.GetString("Galería", ci)) _vm.PickPicture();
            }));

            var evTap = new TapGestureRecognizer();
            evTap.Tapped += (s, e) =>
            {
                EntryDescripcion.Focus();
            };
            LabelDescripcion.GestureRecognizers.Add(evTap);
        }

        private void VmOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the property name is checked, not the value of Close.
            if (e.PropertyName == nameof(NuevaSugerenciaViewModel.Close))
            {
                Navigation.PopAsync();
            }
        }
    }
}
