/*
 * Edits one object record through an ObjetoViewModel that the constructor builds from an optional
 * record id. Tapping any of three image views pushes a page showing that photo. Each image button
 * offers a camera-or-gallery action sheet and passes its slot number 1, 2 or 3 to the view model.
 * The carrier button writes either a chosen domestic staff member or a typed free name into the
 * view model's object. Every label is looked up in the AppResources resource set for the culture
 * that CrossMultilingual reports.
 */
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Plugin.Multilingual;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace DradeVo.App.Views {
    public partial class ObjetoPage : ContentPage {
        /// <summary>
        /// Created once in the constructor and shared by every handler, so all edits go to the same
        /// view model instance.
        /// </summary>
        private ObjetoViewModel _vm;
        public ObjetoPage(long? idRegistro = null) {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new ObjetoViewModel(idRegistro);
            // Set after InitializeComponent, so the bindings declared in XAML resolve against the
            // view model.
            BindingContext = _vm;
            var imagen1 = new TapGestureRecognizer();
            imagen1.Tapped += async (s, e) => {
                // The photo is read when the tap happens, not when the page is built, so an image
                // set later through TakePicture or PickPicture is the one shown.
                await Navigation.PushAsync(new Common.ImagenPage(_vm.Objeto.Foto1));
            };
            x.GestureRecognizers.Add(imagen1);
            var imagen2 = new TapGestureRecognizer();
            imagen2.Tapped += async (s, e) => {
                await Navigation.PushAsync(new Common.ImagenPage(_vm.Objeto.Foto2));
            };
            x2.GestureRecognizers.Add(imagen2);
            var imagen3 = new TapGestureRecognizer();
            imagen3.Tapped += async (s, e) => {
                await Navigation.PushAsync(new Common.ImagenPage(_vm.Objeto.Foto3));
            };
            x3.GestureRecognizers.Add(imagen3);
            // In edit mode the carrier button starts with the "change carrier" text; otherwise it
            // keeps the text it was given in XAML.
            if (_vm.EditMode) {
                var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                var ci = CrossMultilingual.Current.CurrentCultureInfo;
                BtnAddPortador.Text = resmgr.GetString("CambiarPortador", ci);
            }
        }

        private async void BtnImg1_OnClicked(object sender, EventArgs e) {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            // The sheet returns the text of the tapped button, so the result is matched against
            // the same localized strings; cancelling matches neither branch and changes nothing.
            var action = await DisplayActionSheet(resmgr.GetString("AgregarImagen", ci), resmgr.GetString("CancelarMin", ci), null,
                resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
            if (action == resmgr.GetString("Cámara", ci)) {
                // The number chooses which of the three photo slots receives the picture.
                _vm.TakePicture(1);
            }
            if (action == resmgr.GetString("Galería", ci)) {
                _vm.PickPicture(1);
            }
        }

        private async void BtnImg2_OnClicked(object sender, EventArgs e) {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            var action = await DisplayActionSheet(resmgr.GetString("AgregarImagen", ci), resmgr.GetString("CancelarMin", ci), null,
                resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
            if (action == resmgr.GetString("Cámara", ci)) {
                _vm.TakePicture(2);
            }
            if (action == resmgr.GetString("Galería", ci)) {
                _vm.PickPicture(2);
            }
        }

        private async void BtnImg3_OnClicked(object sender, EventArgs e) {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            var action = await DisplayActionSheet(resmgr.GetString("AgregarImagen", ci), resmgr.GetString("CancelarMin", ci), null,
                resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci));
            if (action == resmgr.GetString("Cámara", ci)) {
                await _vm.TakePicture(3);
            }
            if (action == resmgr.GetString("Galería", ci)) {
                _vm.PickPicture(3);
            }
        }

        private async void BtnAddPortador_OnClicked(object sender, EventArgs e) {
            var resmgr = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            // With an empty staff list the type choice is skipped and the user goes straight to
            // the free-name prompt.
            if (_vm.Personal.Any()) {
                var action = await DisplayActionSheet(resmgr.GetString("TipoPortador", ci), resmgr.GetString("CancelarMin", ci), null,
                resmgr.GetString("PersonalDomestico", ci), resmgr.GetString("Otro", ci));
                if (action == resmgr.GetString("PersonalDomestico", ci)) {
                    // Each staff member is shown as "id - name - type", for example id 7 gives "7
                    // - name - type". The next line finds the record again by rebuilding that same
                    // string, taking the first match if two are equal.
                    var personal = await DisplayActionSheet(resmgr.GetString("PortadorPersonalDomestico", ci), resmgr.GetString("CancelarMin", ci), null,
                        _vm.Personal.Select(x => $"{x.IdRegistro} - {x.Nombre} - {x.Tipo}").ToArray());
                    var obj = _vm.Personal.FirstOrDefault(x => $"{x.IdRegistro} - {x.Nombre} - {x.Tipo}" == personal);
                    // Cancelling returns text that matches no entry, so obj is null and the
                    // carrier stays unchanged.
                    if (obj != null) {
                        _vm.Objeto.IdRegistroPortador = obj.IdRegistro;
                        _vm.Objeto.NombrePortador = obj.Nombre;
                        BtnAddPortador.Text = resmgr.GetString("CambiarPortador", ci);
                    }
                } else if (action == resmgr.GetString("Otro", ci)) {
                    // The prompt starts empty, limits input to 255 characters and returns null on
                    // cancel.
                    var result = await DisplayPromptAsync(
                        resmgr.GetString("NombrePortadorObjeto", ci), "", "Ok", resmgr.GetString("CancelarMin", ci), string.Empty, 255, Keyboard.Text);
                    if (result != null) {
                        // The id is cleared so that a typed name is not left linked to a
                        // previously chosen staff record.
                        _vm.Objeto.IdRegistroPortador = null;
                        _vm.Objeto.NombrePortador = result;
                        BtnAddPortador.Text = resmgr.GetString("CambiarPortador", ci);
                    }
                }
            } else {
                // This is the same free-name path as above, used when there are no staff to pick
                // from.
                var result = await DisplayPromptAsync(
                        resmgr.GetString("NombrePortadorObjeto", ci), "", "Ok", resmgr.GetString("CancelarMin", ci), string.Empty, 255, Keyboard.Text);
                if (result != null) {
                    _vm.Objeto.IdRegistroPortador = null;
                    _vm.Objeto.NombrePortador = result;
                    BtnAddPortador.Text = resmgr.GetString("CambiarPortador", ci);
                }
            }
        }
    }
}
