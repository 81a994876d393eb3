/*
 * Code-behind for a registration page that binds to a NuevoAccesoAutViewModel and copies picker
 * choices into it. The constructor builds the view model, subscribes to its PropertyChanged and
 * wires the tap gestures. When the view model reports Zonas or Proveedores, the matching picker is
 * rebuilt from the list. A zone choice updates the view model's service and visibility flags, then
 * calls BuscarProveedores. The image and camera views open a localized action sheet that starts
 * TakePicture or PickPicture.
 */
using System;
using System.Reflection;
using GalaSoft.MvvmLight;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Multilingual;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistroAutorizacionPage : ContentPage
    {
        NuevoAccesoAutViewModel _vm;
        private int _idZona;
        private int _idArea;

        public RegistroAutorizacionPage()
        {
            // initialize the instance of ResourceManager
            var resmgr = new System.Resources.ResourceManager(
                "DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);

            // initialize the fixed culture info
            var ci = CrossMultilingual.Current.CurrentCultureInfo;


            NavigationPage.SetHasNavigationBar(this, false);

            _vm = new NuevoAccesoAutViewModel();
            // assign our constructed viewmodel to our page's binding context
            this.BindingContext = _vm;

            // Subscribed here because the pickers are filled only from this handler, not through
            // XAML bindings.
            _vm.PropertyChanged += VmOnPropertyChanged;
            InitializeComponent();

            ImagenAcceso.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                string[] button = {
                            resmgr.GetString("Cámara", ci),
                            resmgr.GetString("Galería", ci)
                        };
                string resultado = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci),
                    null,
                    resmgr.GetString("CancelarMin", ci),
                    button);

                // The action sheet returns the text of the tapped button. Any other result, such
                // as the cancel text, matches neither branch and does nothing.
                if (resultado == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture();
                }

                if (resultado == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture();
                }
            }));

            Camara.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                string[] opciones = {
                            resmgr.GetString("Cámara", ci),
                            resmgr.GetString("Galería", ci)
                        };
                string seleccion = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci),
                    null,
                    resmgr.GetString("CancelarMin", ci),
                    opciones);

                if (seleccion == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture();
                }

                if (seleccion == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture();
                }
            }));


            // Taps on the ServicioPiker and ProveedorPiker views give focus to the zone and area
            // pickers.
            TapGestureRecognizer tapService = new TapGestureRecognizer();
            tapService.Tapped += (s, e) =>
            {
                ZonasPicker.Focus();
            };

            TapGestureRecognizer tapProveedores = new TapGestureRecognizer();
            tapProveedores.Tapped += (s, e) =>
            {
                AreasPicker.Focus();
            };

            ServicioPiker.GestureRecognizers.Add(tapService);
            ProveedorPiker.GestureRecognizers.Add(tapProveedores);
        }

        private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The loop only assigns when SelectedIndex is in range. When the picker has no
            // selection (SelectedIndex -1), no i matches and SelectedArea is left unchanged.
            for (int i = 0; i < _vm.Proveedores.Count; i++)
            {
                if (AreasPicker.SelectedIndex == i)
                {
                    _vm.SelectedArea = _vm.Proveedores[i];
                }
            }
        }

        private void PickerTipo_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var choosen = TipoPicker.SelectedIndex;
            // Copies the chosen item's text into the access record.
            _vm.Acceso.VehiculoPeatonal = TipoPicker.SelectedItem.ToString();
        }

        private void AreasPicker_OnFocused(object sender, FocusEventArgs e)
        {
            // Only shows a warning when no service is chosen yet. Focus still goes to the picker.
            if (_vm.Servicio == null)
            {
                DisplayAlert("Error", "Primero seleccion un servicio", "OK");
            }
        }

        private void VmOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Zonas")
            {
                // Items are cleared first, so repeated Zonas notifications never add the same
                // names twice.
                ZonasPicker.Items.Clear();
                for (int i = 0; i < _vm.Zonas.Count; i++)
                {
                    ZonasPicker.Items.Add(_vm.Zonas[i].Nombre);

                    // Selects the entry whose Id equals _idZona. If several match, the last one
                    // wins.
                    if (_vm.Zonas[i].Id == _idZona)
                    {
                        ZonasPicker.SelectedIndex = i;
                    }
                }

                // With exactly one zone, that zone is selected without a tap. Example: Zonas with
                // 1 entry gives SelectedIndex 0.
                if (_vm.Zonas.Count == 1)
                {
                    ZonasPicker.SelectedIndex = 0;
                }
            }

            if (e.PropertyName == "Proveedores")
            {
                AreasPicker.Items.Clear();
                for (int i = 0; i < _vm.Proveedores.Count; i++)
                {
                    AreasPicker.Items.Add(_vm.Proveedores[i].Nombre);

                    // Selects the provider whose Id equals _idArea, in the same way as for zones.
                    if (_vm.Proveedores[i].Id == _idArea)
                    {
                        AreasPicker.SelectedIndex = i;
                    }
                }
            }

            if (e.PropertyName == "Close")
            {
                // The view model signals that the page should close by raising a property named
                // "Close".
                Navigation.PopAsync();
            }
        }

        private void DpFecha_OnDateSelected(object sender, DateChangedEventArgs e)
        {
            // A sender that is not a DatePicker is ignored.
            var date = sender as DatePicker;
            if (date != null)
            {
                var select = date.Date;
                select.AddDays(10);
                _vm.Fecha = select;
            }
        }

        private void ZonasPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < _vm.Zonas.Count; i++)
            {
                if (ZonasPicker.SelectedIndex == i)
                {
                    // Both SelectedServicio and Servicio get the same zone. The area picker's
                    // focus check reads Servicio.
                    _vm.SelectedServicio = _vm.Zonas[i];
                    _vm.Servicio = _vm.Zonas[i];

                    // The flags are reset on every selection, so picking a normal zone after
                    // "Otro" hides the free-text option again.
                    _vm.IsVisibleOtroServicio = false;
                    _vm.IsVisibleListServicio = true;

                    if (_vm.Servicio.Nombre == "Otro")
                    {
                        _vm.IsVisibleOtroServicio = true;
                        _vm.IsVisibleListServicio = false;
                    }
                }
            }

            // Runs on every index change, even when no zone matched.
            _vm.BuscarProveedores();
        }
    }
}
