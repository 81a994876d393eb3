/*
 * Shows one notice, loaded by the view model from the id passed to the constructor, and lets the
 * user open its image, video and attachments, resize its text and answer a proposal. The view
 * model raises a change for Comunicado, and the page then rebuilds the description as a
 * HyperLinkControl in GridDescripcion. The three font-size handlers rebuild that control at new
 * sizes. The proposal button asks through an action sheet, then a confirmation alert, before
 * calling the view model.
 */
using System;
using System.Reflection;
using System.Resources;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Services;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Common;
using FFImageLoading.Forms;
using GalaSoft.MvvmLight;
using HyperLink.FormsPlugin.Abstractions;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComunicadoPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and used as the BindingContext; every handler reads
        /// Comunicado from it when it runs, not when the page is built.
        /// </summary>
        ComunicadoViewModel _vm;

        public ComunicadoPage(long idNotificacion)
        {
            // The navigation bar is turned off before InitializeComponent builds the XAML content.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            _vm = new ComunicadoViewModel(idNotificacion);
            // This subscription is the only path that fills GridDescripcion when data arrives,
            // since the description is built in code rather than bound.
            _vm.PropertyChanged += _vm_PropertyChanged;

            BindingContext = _vm;

            var imagenGesture = new TapGestureRecognizer
            {
                Command = new Command(
                    execute: async () =>
                    {
                        // ImagenDetalle is read when the image is tapped, so the page opened shows
                        // whichever Comunicado is loaded at that moment.
                        await Navigation.PushAsync(new ImagenPage(_vm.Comunicado.ImagenDetalle));
                    })
            };
            Imagen.GestureRecognizers.Add(imagenGesture);
            var imagePlayGesture = new TapGestureRecognizer(
                (view) =>
                {
                    // UrlVideo must be a valid absolute URI string, or the System.Uri constructor
                    // throws before anything opens.
                    Device.OpenUri(new System.Uri(_vm.Comunicado.UrlVideo));
                });
            ImagePlay.GestureRecognizers.Add(imagePlayGesture);
        }

        private void _vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes are ignored, and a null Comunicado leaves the current grid
            // content unchanged.
            if (e.PropertyName == nameof(_vm.Comunicado))
            {
                if (_vm.Comunicado != null)
                {
                    var texto = "";
                    if (!String.IsNullOrEmpty(_vm.Comunicado.Descripcion))
                    {
                        // Adds spaces around each "ext." in the text; for example "Tel ext.12"
                        // becomes "Tel  .ext. 12".
                        texto = _vm.Comunicado.Descripcion.Replace("ext.", " .ext. ");
                    }
            
                    // Clearing first keeps one description control in the grid; without it each
                    // Comunicado change would stack another control below the last.
                    GridDescripcion.Children.Clear();
                    // The first rendering uses black text at size 14; any font-size button
                    // replaces it with gray text at a ComunicadoFontSizes value.
                    var hyper = new HyperLinkControl()
                    {
                        Text = texto,
                        TextColor = Color.Black,
                        FontAttributes = FontAttributes.Bold,
                        LineBreakMode = LineBreakMode.WordWrap,
                        TextDecorations = TextDecorations.Underline,
                        FontFamily = "Arial",
                        FontSize = 14,
                    };
                    GridDescripcion.Children.Add(hyper);
                }                
            }
        }

        /// <summary>
        /// Sets the title and date sizes directly, but replaces the description control instead of
        /// resizing it, repeating the "ext." rewrite on the current text.
        /// </summary>
        private void FontSmall_OnClicked(object sender, EventArgs e)
        {
            LblTitulo.FontSize = ComunicadoFontSizes.TituloSmall;
            LblFecha.FontSize = ComunicadoFontSizes.FechaSmall;
            
            // With no Comunicado loaded, the new control is still added, with empty text.
            var texto = "";
            if (_vm.Comunicado != null && !String.IsNullOrEmpty(_vm.Comunicado.Descripcion))
            {
                texto = _vm.Comunicado.Descripcion.Replace("ext.", " .ext. ");
            }
            
            GridDescripcion.Children.Clear();
            var hyper = new HyperLinkControl()
            {
                Text = texto,
                TextColor = Color.Gray,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.WordWrap,
                TextDecorations = TextDecorations.Underline,
                FontFamily = "Arial",
                FontSize = ComunicadoFontSizes.DescripcionSmall,
            };
            GridDescripcion.Children.Add(hyper);
        }

        /// <summary>
        /// Same steps as the small-size handler, using the medium sizes.
        /// </summary>
        private void FontMedium_OnClicked(object sender, EventArgs e)
        {
            LblTitulo.FontSize = ComunicadoFontSizes.TituloMedium;
            LblFecha.FontSize = ComunicadoFontSizes.FechaMedium;
            
            var texto = "";
            if (_vm.Comunicado != null && !String.IsNullOrEmpty(_vm.Comunicado.Descripcion))
            {
                texto = _vm.Comunicado.Descripcion.Replace("ext.", " .ext. ");
            }
            
            GridDescripcion.Children.Clear();
            var hyper = new HyperLinkControl()
            {
                Text = texto,
                TextColor = Color.Gray,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.WordWrap,
                TextDecorations = TextDecorations.Underline,
                FontFamily = "Arial",
                FontSize = ComunicadoFontSizes.DescripcionMedium,
            };
            GridDescripcion.Children.Add(hyper);
        }

        /// <summary>
        /// Same steps as the small-size handler, using the big sizes.
        /// </summary>
        private void FontBig_OnClicked(object sender, EventArgs e)
        {
            LblTitulo.FontSize = ComunicadoFontSizes.TituloBig;
            LblFecha.FontSize = ComunicadoFontSizes.FechaBig;
            
            var texto = "";
            if (_vm.Comunicado != null && !String.IsNullOrEmpty(_vm.Comunicado.Descripcion))
            {
                texto = _vm.Comunicado.Descripcion.Replace("ext.", " .ext. ");
            }
            GridDescripcion.Children.Clear();
            var hyper = new HyperLinkControl()
            {
                Text = texto,
                TextColor = Color.Gray,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.WordWrap,
                TextDecorations = TextDecorations.Underline,
                FontFamily = "Arial",
                FontSize = ComunicadoFontSizes.DescripcionBig,
            };
            GridDescripcion.Children.Add(hyper);
        }

        /// <summary>
        /// The three attachment buttons open UrlPfd, UrlPdf1 and UrlPdf2 in that order; each value
        /// must parse as an absolute URI.
        /// </summary>
        private void Adjunto1_OnClicked(object sender, EventArgs e)
        {
            Device.OpenUri(new System.Uri(_vm.Comunicado.UrlPfd));
        }

        private void Adjunto2_OnClicked(object sender, EventArgs e)
        {
            Device.OpenUri(new System.Uri(_vm.Comunicado.UrlPdf1));
        }

        private void Adjunto3_OnClicked(object sender, EventArgs e)
        {
            Device.OpenUri(new System.Uri(_vm.Comunicado.UrlPdf2));
        }

        /// <summary>
        /// Opens the same URL as the tap on ImagePlay.
        /// </summary>
        private void Video_OnClicked(object sender, EventArgs e)
        {
            Device.OpenUri(new System.Uri(_vm.Comunicado.UrlVideo));
        }

        private async void GradientButton_OnClicked(object sender, EventArgs e)
        {
            // Strings come from the AppResources resource set in the assembly that holds
            // TranslateExtension, in the culture Plugin.Multilingual reports as current.
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            var title = resmgr.GetString("ContestarPropuestaCita", ci) ?? "";
            string[] buttons = new[] {resmgr.GetString("Aceptar", ci), resmgr.GetString("Rechazar", ci)};

            // The cancel label is the literal "CANCELAR" and is not localized; picking it or
            // dismissing the sheet returns a value that matches neither branch below, so nothing
            // happens.
            var res = await Application.Current.MainPage.DisplayActionSheet(title, "CANCELAR", null, buttons);

            // The choice is matched by comparing the returned label with a fresh lookup of the
            // same resource key, so both lookups must give the same string.
            if (res == resmgr.GetString("Aceptar", ci))
            {
                var confirm = await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmar", ci),
                    resmgr.GetString("ConfirmacionAceptarPropuesta", ci), resmgr.GetString("Si", ci),
                    resmgr.GetString("No", ci));
                // Only a "Si" answer reaches the view model; "No" ends the flow with no change.
                if (confirm)
                {
                    _vm.AceptarPropuesta();
                }
            }
            else if (res == resmgr.GetString("Rechazar", ci))
            {
                var confirm = await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Confirmar", ci),
                    resmgr.GetString("ConfirmacionRechazarPropuesta", ci), resmgr.GetString("Si", ci),
                    resmgr.GetString("No", ci));
                if (confirm)
                {
                    _vm.RechazarPropuesta();
                }
            }
        }
    }
}
