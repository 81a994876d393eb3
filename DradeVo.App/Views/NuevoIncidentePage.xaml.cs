/*
 * Code-behind for NuevoIncidentePage. It creates the view model, binds the page to it and builds
 * the UI. It then makes each photo frame and camera icon open a camera-or-gallery action sheet
 * that calls the view model with that frame's slot. Tapping a field label focuses its input.
 * View-model notifications refill the zone and area pickers or close the page. Picker selections
 * flow back into SelectedZona and SelectedArea, and a zone change also calls BuscarAreas.
 */
using DradeVo.App.Helpers;
using Plugin.Multilingual;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Text;
using DradeVo.App.ViewModel;
using FFImageLoading;
using FFImageLoading.Helpers;
using FFImageLoading.Work;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NuevoIncidentePage : ContentPage
    {
        /// <summary>
        /// The single view model instance serves as the binding context and is called directly by
        /// every handler.
        /// </summary>
        private NuevoIncidenteViewModel _vm;

        public NuevoIncidentePage()
        {
            // Localized strings come from this resource set in the culture current at
            // construction. The lambdas below capture both, so their sheets keep that culture if
            // the language changes later.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            NavigationPage.SetHasNavigationBar(this, false);
            // The subscription precedes InitializeComponent, but VmOnPropertyChanged uses the
            // pickers, so Zonas or Areas notifications must not arrive before they exist.
            _vm = new NuevoIncidenteViewModel();
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
            // Must run before the gesture code below, because it creates the frames, icons and
            // labels stored in those fields.
            InitializeComponent();

            // The first frame and first camera icon call the parameterless overloads; frames and
            // icons 1 to 4 pass their number as the slot.
            ImagenIncidente.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                // DisplayActionSheet returns the text of the pressed button, so the result is
                // compared with the same localized strings. Cancelling or dismissing matches
                // neither and does nothing.
                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture();
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture();
                }

            }));

            Camara.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture();
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture();
                }

            }));

            // Frame 1 and camera icon 1 run identical handlers, so tapping the photo or its icon
            // has the same effect; the same holds for slots 2 to 4.
            ImagenIncidente1.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture(1);
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture(1);
                }

            }));

            Camara1.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture(1);
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture(1);
                }

            }));

            ImagenIncidente2.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture(2);
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture(2);
                }

            }));

            Camara2.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture(2);
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture(2);
                }

            }));

            ImagenIncidente3.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture(3);
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture(3);
                }

            }));

            Camara3.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture(3);
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture(3);
                }

            }));

            ImagenIncidente4.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture(4);
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture(4);
                }

            }));

            Camara4.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                var opciones = new[]
                {
                    resmgr.GetString("Cámara", ci),
                    resmgr.GetString("Galería", ci)
                };

                var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

                if (action == resmgr.GetString("Cámara", ci))
                {
                    _vm.TakePicture(4);
                }
                if (action == resmgr.GetString("Galería", ci))
                {
                    _vm.PickPicture(4);
                }

            }));

            // Each label tap moves focus to the input beneath it: the zone picker, the area picker
            // or the description editor.
            var tap1 = new TapGestureRecognizer();
            tap1.Tapped += (s, e) =>
            {
                ZonasPicker.Focus();
            };
            var tap2 = new TapGestureRecognizer();
            tap2.Tapped += (s, e) =>
            {
                AreasPicker.Focus();
            };
            var tap3 = new TapGestureRecognizer();
            tap3.Tapped += (s, e) =>
            {
                EntryDescripcion.Focus();
            };

            LabelZona.GestureRecognizers.Add(tap1);
            LabelArea.GestureRecognizers.Add(tap2);
            LabelDescripcion.GestureRecognizers.Add(tap3);
        }

        /// <summary>
        /// Handles the add-photo button. The resource manager and culture are created at click
        /// time, so this sheet follows the current language.
        /// </summary>
        private async void GradientButtonSec_OnClicked(object sender, EventArgs e)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            // With no first image yet, the slot is forced back to 0, so a CurrentFoto of 3 left
            // over from earlier becomes 0 before the call.
            if (_vm.Image == null)
            {
                _vm.CurrentFoto = 0;
            }
            var opciones = new[]
            {
                resmgr.GetString("Cámara", ci),
                resmgr.GetString("Galería", ci)
            };

            var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), opciones);

            if (action == resmgr.GetString("Cámara", ci))
            {
                _vm.TakePicture(_vm.CurrentFoto, true);
            }
            if (action == resmgr.GetString("Galería", ci))
            {
                _vm.PickPicture(_vm.CurrentFoto, true);
            }
        }

        /// <summary>
        /// Reacts only to exact property names. A notification with a null or empty name matches
        /// none of the branches.
        /// </summary>
        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "Areas")
            {
                // Rebuilds the picker items from scratch, one Nombre per area, so item index i
                // always corresponds to _vm.Areas[i].
                AreasPicker.Items.Clear();
                for (int i = 0; i < _vm.Areas.Count; i++)
                {
                    AreasPicker.Items.Add(_vm.Areas[i].Nombre);
                }
            }
            if (propertyChangedEventArgs.PropertyName == "Zonas")
            {
                ZonasPicker.Items.Clear();
                for (int i = 0; i < _vm.Zonas.Count; i++)
                {
                    ZonasPicker.Items.Add(_vm.Zonas[i].Nombre);
                    // Each zone without a parent id selects itself as it is added, so the last
                    // such zone wins: for parent ids null, 5, null the index ends at 2. Every
                    // change of SelectedIndex raises SelectedIndexChanged, which runs
                    // ZonasPicker_OnSelectedIndexChanged and BuscarAreas, possibly several times
                    // per refill.
                    if (!_vm.Zonas[i].IdZonaPadre.HasValue)
                    {
                        ZonasPicker.SelectedIndex = i;
                    }
                }
            }
            if (propertyChangedEventArgs.PropertyName == "Close")
            {
                // PopAsync is started without awaiting, so this handler returns before the
                // navigation finishes.
                Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Copies the area at the picker's index into SelectedArea. An index of -1, or one outside
        /// Areas, matches no i and leaves SelectedArea unchanged.
        /// </summary>
        private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < _vm.Areas.Count; i++)
            {
                if (AreasPicker.SelectedIndex == i)
                {
                    _vm.SelectedArea = _vm.Areas[i];
                }
            }
        }

        private void ZonasPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < _vm.Zonas.Count; i++)
            {
                if (ZonasPicker.SelectedIndex == i)
                {
                    _vm.SelectedZona = _vm.Zonas[i];
                }
            }
            // BuscarAreas runs after every zone index change, even when no index matched and
            // SelectedZona kept its previous value.
            _vm.BuscarAreas();
        }
    }
}
