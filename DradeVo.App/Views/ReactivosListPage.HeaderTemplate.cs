/*
 * Opens a multimedia file by URL and builds, in code, the list header of the page: a bold question
 * label bound to PreguntaRec, a row of four media items (image, video, sound, document) and a
 * translated "Reactivos" title. Each media item is a tappable stack that is shown by a Has…
 * binding and carries its URL in ClassId, with a translucent circle under a blue icon, and its
 * taps go to handlers on the root page. Colours and styles come from the root page's resources
 * first, then the application's. The template relies on root, which its constructor sets, before
 * LoadDataTemplate runs.
 */
using DradeVo.App.Models;
using DradeVo.App.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using System.Net.Http.Headers;
using System.Net.Http;
using DradeVo.App.Helpers;

namespace DradeVo.App.Views
{
    public partial class ReactivosListPage : ContentPage
    {


        /// <summary>
        /// Opens UrlBaseFiles followed directly by nameDocument, with nothing inserted between
        /// them, so a base without a trailing slash runs straight into the file name. LocalOS 1 and
        /// 2 take identical steps, and any other value opens nothing; new Uri throws when the
        /// joined text is not an absolute URI.
        /// </summary>
        public void OpenDocumentMultimedia(string nameDocument)
        {
            var localOS = RestService.LocalOS;
            if (localOS == 1)
            {
                var urlbase = RestService.UrlBaseFiles;

                Device.OpenUri(new Uri(urlbase + nameDocument));
            }
            else if (localOS == 2)
            {
                var urlbase = RestService.UrlBaseFiles;

                Device.OpenUri(new Uri(urlbase + nameDocument));
            }
        }

        private sealed partial class ReactivoHeaderTemplate
        {
            /// <summary>
            /// Builds a new StackLayout on each call and returns it typed as object; its
            /// PreguntaRec, Has… and Url… bindings need a binding context that has those
            /// properties.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                var pregunta = new Label
                {
                    Margin = new Thickness(10, 5, 10, 0),
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = 20,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                pregunta.SetBinding(Label.TextProperty, "PreguntaRec");
                // A dynamic resource, so the question colour follows later changes to
                // BaseTextColor, unlike the title colour below, which is read once.
                pregunta.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
                content.Children.Add(pregunta);

                var multimedia = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 5, 0, 0),
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetRow(multimedia, 2);

                // The item itself is the sender of its Tapped event, so a handler can read the
                // bound URL from its ClassId; sound shares the video handler.
                multimedia.Children.Add(CreateMediaItem("Imagen", "HasImagenP", "UrlImagenP", DradeVo.App.Icon.FAPictureO, root.TapGestureRecognizer_Imagen));
                multimedia.Children.Add(CreateMediaItem("Video", "HasVideoP", "UrlVideoP", DradeVo.App.Icon.FAVideoCamera, root.TapGestureRecognizer_Video));
                multimedia.Children.Add(CreateMediaItem("Sonido", "HasSonidoP", "UrlSonidoP", DradeVo.App.Icon.FAMusic, root.TapGestureRecognizer_Video));
                multimedia.Children.Add(CreateMediaItem("Documento", "HasDocumentoP", "UrlDocumentoP", DradeVo.App.Icon.FAFileO, root.TapGestureRecognizer_Tapped));

                content.Children.Add(multimedia);

                var titulo = new Label
                {
                    Text = (string)new TranslateExtension { Text = "Reactivos" }.ProvideValue(null),
                    TextColor = (Color)FindResource("BorderTextColor"),
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold
                };
                content.Children.Add(titulo);

                return content;
            }

            /// <summary>
            /// Builds one media item: the stack's IsVisible follows visibleBinding and its ClassId
            /// follows urlBinding, then a two-row grid places both the circle and the icon in the
            /// 80-wide first column across both rows, so the icon, added later, is drawn over the
            /// circle.
            /// </summary>
            private View CreateMediaItem(string name, string visibleBinding, string urlBinding, string icon, EventHandler tapped)
            {
                var item = new StackLayout
                {
                    StyleId = name,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                item.SetBinding(VisualElement.IsVisibleProperty, visibleBinding);
                item.SetBinding(Element.ClassIdProperty, urlBinding);

                var tap = new TapGestureRecognizer();
                // The recognizer sits on the outer stack, so a tap anywhere on the item raises it,
                // not only a tap on the icon.
                tap.Tapped += tapped;
                item.GestureRecognizers.Add(tap);

                var grid = new Grid();
                Grid.SetRow(grid, 2);
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var circulo = new FontAwesomeIcon
                {
                    Text = DradeVo.App.Icon.FACircle,
                    FontSize = 55,
                    TextColor = new Color(0, 0, 0, 0.2),
                    Style = (Style)FindResource("FontIcon"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(circulo, 0);
                Grid.SetRowSpan(circulo, 2);
                Grid.SetColumn(circulo, 0);
                grid.Children.Add(circulo);

                var simbolo = new FontAwesomeIcon
                {
                    Text = icon,
                    FontSize = 27,
                    TextColor = Color.Blue,
                    Style = (Style)FindResource("FontIcon"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(simbolo, 0);
                Grid.SetRowSpan(simbolo, 2);
                Grid.SetColumn(simbolo, 0);
                grid.Children.Add(simbolo);

                item.Children.Add(grid);

                return item;
            }

            /// <summary>
            /// Returns the first match from the root page's resources, then the application's; a
            /// missing key or null dictionaries give null instead of throwing.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (root.Resources != null && root.Resources.TryGetValue(key, out value))
                    return value;

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;

                return null;
            }
        }
    }
}
