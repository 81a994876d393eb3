/*
 * Code-behind for a page that collects a new security incident with up to five photos and a zone.
 * The constructor builds a localized resource lookup, binds a new view model and attaches tap
 * handlers to each of five image/camera element pairs. Every photo handler shows the same
 * camera-or-gallery action sheet and passes its slot index, 0 to 4, to the view model's
 * TakePicture or PickPicture. View-model notifications named "Zonas" and "Close" refill the zone
 * picker or pop the page. Picker selections are pushed back into the view model.
 */
namespace DradeVo.App.Views
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Text;
    using DradeVo.App.Helpers;
    using Plugin.Multilingual;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\NuevoIncidenteSeguridadPage.xaml")]
    public partial class NuevoIncidenteSeguridadPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and also used as the BindingContext, so the XAML
        /// bindings and every handler here share this one instance.
        /// </summary>
        private ViewModel.NuevoIncidenteSeguridadViewModel _vm;

        public NuevoIncidenteSeguridadPage()
        {
            // The resource manager and the culture in ci are captured once, and the tap lambdas
            // below close over both. If the current culture changes later, these handlers still
            // look up strings in the culture read here.
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            NavigationPage.SetHasNavigationBar(this, false);
            // The named elements used below (ImagenIncidente, Camara, ZonasPicker and others) are
            // assigned by InitializeComponent, so they are null until this call runs.
            this.InitializeComponent();

            this._vm = new DradeVo.App.ViewModel.NuevoIncidenteSeguridadViewModel();
            // Subscribing before the BindingContext is set means any "Zonas" or "Close"
            // notification raised from then on reaches VmOnPropertyChanged.
            this._vm.PropertyChanged += this.VmOnPropertyChanged;
            this.BindingContext = this._vm;

            // The photo and the camera element of a slot both call the view model with the same
            // index. This pair uses slot 0, and each later pair adds one, up to 4.
            this.ImagenIncidente.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                // The chosen button text is compared with the same resource strings used to build
                // the sheet. Choosing cancel, or any result that matches neither "Cámara" nor
                // "Galería", does nothing.
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(0, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(0, false);
                }
            }));
            // Same action sheet as the image above, for slot 0.
            this.Camara.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(0, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(0, false);
                }
            }));
            // Slot 1, reached from either ImagenIncidente1 or Camara1.
            this.ImagenIncidente1.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(1, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(1, false);
                }
            }));
            this.Camara1.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(1, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(1, false);
                }
            }));
            // Slot 2, reached from either ImagenIncidente2 or Camara2.
            this.ImagenIncidente2.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(2, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(2, false);
                }
            }));
            this.Camara2.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(2, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(2, false);
                }
            }));
            // Slot 3, reached from either ImagenIncidente3 or Camara3.
            this.ImagenIncidente3.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(3, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(3, false);
                }
            }));
            this.Camara3.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(3, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(3, false);
                }
            }));
            // Slot 4, the last slot, reached from either ImagenIncidente4 or Camara4.
            this.ImagenIncidente4.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(4, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(4, false);
                }
            }));
            this.Camara4.GestureRecognizers.Add(new TapGestureRecognizer(async view => {
                var result =
                    await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
                if (result == resmgr.GetString("Cámara", ci))
                {
                    this._vm.TakePicture(4, false);
                }

                if (result == resmgr.GetString("Galería", ci))
                {
                    this._vm.PickPicture(4, false);
                }
            }));

            // Tapping a caption label moves focus to its picker or entry, so the label works as a
            // second touch target for that field.
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => {
                this.ZonasPicker.Focus();
            };
            var tap2 = new TapGestureRecognizer();
            tap2.Tapped += (s, e) => {
                this.EntryDescripcion.Focus();
            };

            this.LabelZona.GestureRecognizers.Add(tap);
            this.LabelDescripcion.GestureRecognizers.Add(tap2);
        }

        /// <summary>
        /// Dispatches on the property name as a plain string. It must match the name the view model
        /// raises exactly, or the notification is ignored.
        /// </summary>
        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Zonas")
            {
                // The items are cleared and then re-added in list order, so picker index i always
                // refers to Zonas[i]. ZonasPicker_OnSelectedIndexChanged depends on that mapping.
                this.ZonasPicker.Items.Clear();
                for (var i = 0; i < this._vm.Zonas.Count; i++)
                {
                    this.ZonasPicker.Items.Add(this._vm.Zonas[i].Nombre);
                    // Each zone without IdZonaPadre overwrites the selection, so the last such
                    // zone wins. For example, with A (parent set), B (null) and C (null), index 2
                    // is selected. If every zone has a parent, this loop never sets an index.
                    if (!this._vm.Zonas[i].IdZonaPadre.HasValue)
                    {
                        this.ZonasPicker.SelectedIndex = i;
                    }
                }
            }

            if (e.PropertyName == "Close")
            {
                // The PopAsync task is not awaited, so this handler returns before the navigation
                // finishes.
                this.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Copies the zone at the picker's index into SelectedZona. If the index is -1 or not below
        /// Zonas.Count, no iteration matches and SelectedZona keeps its previous value.
        /// </summary>
        private void ZonasPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            for (var i = 0; i < this._vm.Zonas.Count; i++)
            {
                if (this.ZonasPicker.SelectedIndex == i)
                {
                    this._vm.SelectedZona = this._vm.Zonas[i];
                }
            }
        }

        /// <summary>
        /// Unlike the per-slot taps, which always pass a fixed index and false, this button uses
        /// the view model's CurrentFoto as the slot and passes true. Being async void, any
        /// exception thrown after the await is not returned to the caller.
        /// </summary>
        private async void GradientButtonSec_OnClicked(object sender, EventArgs e)
        {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            // While Image is null, the slot is reset to 0 before the sheet opens. For example, if
            // CurrentFoto is 3 and Image is null, this call uses slot 0. Once Image is set,
            // whatever CurrentFoto the view model holds is used.
            if (this._vm.Image == null)
            {
                this._vm.CurrentFoto = 0;
            }

            var result =
                await this.DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
            if (result == resmgr.GetString("Cámara", ci))
            {
                this._vm.TakePicture(this._vm.CurrentFoto, true);
            }

            if (result == resmgr.GetString("Galería", ci))
            {
                this._vm.PickPicture(this._vm.CurrentFoto, true);
            }
        }
    }
}
