/*
 * Builds the NuevoIncidentePage form in code. It has a gradient header with a navigation label and
 * a scrolling grid with zone and area pickers. Below those come a description editor bound to
 * Incidente.Descripcion, five photo frames, an add-photo button and a save button bound to
 * GuardarIncidenteCommand, with a loading overlay on top. Static helpers produce the repeated
 * label, field, camera icon and photo frame pieces; texts come from translation keys and colours
 * from application resources.
 */
namespace DradeVo.App.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using DradeVo.App.Helpers;
    using DradeVo.App.Views.Common;


    public partial class NuevoIncidentePage : ContentPage {
        /// <summary>
        /// Assigns the pickers, labels, editor, camera icons and frames to page fields. The
        /// constructor needs these fields set before it attaches gesture recognizers to them.
        /// </summary>
        private void InitializeComponent() {
            Title = "Nuevo Incidente";
            SetValue(global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = (Color)FindStaticResource("BasePageColor");

            var rootGrid = new Grid {
                Margin = new Thickness(0, 0, 0, 0),
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(245, 245, 245)
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var headerImage = new global::FFImageLoading.Forms.CachedImage {
                Margin = new Thickness(0, -80, 0, 0),
                Aspect = global::Xamarin.Forms.Aspect.Fill,
                FadeAnimationEnabled = false,
                HeightRequest = 130,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = ImageSource.FromFile("degradado_simple.png"),
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(headerImage, 0);
            Grid.SetRowSpan(headerImage, 2);
            headerGrid.Children.Add(headerImage);

            var navigationLabel = new MainLabelNavigation {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LabelText = Translate("NuevoIncidenteM")
            };
            navigationLabel.SetValue(MainLabelNavigation.IsVisibleMenuProperty, false);
            Grid.SetRow(navigationLabel, 0);
            headerGrid.Children.Add(navigationLabel);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 2);

            var scrollGrid = new Grid {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var formGrid = new Grid {
                Padding = new Thickness(10, 0, 10, 10),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(formGrid, 1);
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            for (int i = 0; i < 7; i++) {
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            LabelZona = CreateFieldLabel("ZonaP");
            ZonasPicker = new Picker {
                Title = Translate("SeleccioneZona"),
                Margin = new Thickness(0, 0, 0, 0)
            };
            ZonasPicker.SelectedIndexChanged += ZonasPicker_OnSelectedIndexChanged;
            ZonasPicker.SetDynamicResource(Picker.TextColorProperty, "BaseTextColor");
            formGrid.Children.Add(CreateFieldLayout(0, LabelZona, ZonasPicker));

            LabelArea = CreateFieldLabel("Areap");
            AreasPicker = new Picker {
                Title = Translate("SeleccioneUnaArea"),
                Margin = new Thickness(0, 0, 0, 0)
            };
            AreasPicker.SelectedIndexChanged += Picker_OnSelectedIndexChanged;
            formGrid.Children.Add(CreateFieldLayout(1, LabelArea, AreasPicker));

            LabelDescripcion = CreateFieldLabel("DescripciónP");
            EntryDescripcion = new Editor {
                Margin = new Thickness(0, 0, 0, 0),
                AutoSize = EditorAutoSizeOption.TextChanges
            };
            EntryDescripcion.SetBinding(Editor.TextProperty, "Incidente.Descripcion");
            EntryDescripcion.SetDynamicResource(Editor.TextColorProperty, "BaseTextColor");
            formGrid.Children.Add(CreateFieldLayout(2, LabelDescripcion, EntryDescripcion));

            Camara = CreateCameraIcon();
            ImagenIncidente = CreateImageFrame(3, "Incidente.Foto", "Image", Camara, null);
            formGrid.Children.Add(ImagenIncidente);

            Camara1 = CreateCameraIcon();
            ImagenIncidente1 = CreateImageFrame(4, "Incidente.Foto1", "Image1", Camara1, "HasImage1");
            formGrid.Children.Add(ImagenIncidente1);

            Camara2 = CreateCameraIcon();
            ImagenIncidente2 = CreateImageFrame(5, "Incidente.Foto2", "Image2", Camara2, "HasImage2");
            formGrid.Children.Add(ImagenIncidente2);

            Camara3 = CreateCameraIcon();
            ImagenIncidente3 = CreateImageFrame(6, "Incidente.Foto3", "Image3", Camara3, "HasImage3");
            formGrid.Children.Add(ImagenIncidente3);

            Camara4 = CreateCameraIcon();
            ImagenIncidente4 = CreateImageFrame(7, "Incidente.Foto4", "Image4", Camara4, "HasImage4");
            formGrid.Children.Add(ImagenIncidente4);

            var agregarFotoButton = new GradientButtonSec {
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = Translate("AGREGAROTRAFOTO"),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(agregarFotoButton, 8);
            agregarFotoButton.Clicked += GradientButtonSec_OnClicked;
            agregarFotoButton.SetBinding(VisualElement.IsVisibleProperty, "HasTdoFotos");
            formGrid.Children.Add(agregarFotoButton);

            var guardarIncidenteButton = new GradientButton {
                Margin = new Thickness(0, 0, 0, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = Translate("GUARDARINCIDENTE"),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(guardarIncidenteButton, 9);
            guardarIncidenteButton.SetBinding(GradientButton.CommandProperty, "GuardarIncidenteCommand");
            formGrid.Children.Add(guardarIncidenteButton);

            scrollGrid.Children.Add(formGrid);
            scrollView.Content = scrollGrid;
            headerGrid.Children.Add(scrollView);
            rootGrid.Children.Add(headerGrid);

            var loadingIndicator = new CustomActivityIndicator {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(loadingIndicator, 0);
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            rootGrid.Children.Add(loadingIndicator);

            Content = rootGrid;
        }

        /// <summary>
        /// Stacks a field label above its input and places the stack in the given form row.
        /// </summary>
        private static StackLayout CreateFieldLayout(int row, View label, View input) {
            var layout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(layout, row);
            layout.Children.Add(label);
            layout.Children.Add(input);
            return layout;
        }

        private static Label CreateFieldLabel(string textKey) {
            var label = new Label {
                Margin = new Thickness(0, 10, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 13,
                Text = Translate(textKey)
            };
            label.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            return label;
        }

        private static FontAwesomeIcon CreateCameraIcon() {
            var icon = new FontAwesomeIcon {
                FontFamily = (string)FindStaticResource("IconsFontFamily"),
                FontSize = 25,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = global::DradeVo.App.Icon.FACamera,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            icon.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            return icon;
        }

        /// <summary>
        /// The first frame passes null for hasImagePath, so it is always visible at its natural
        /// height. The other four are 250 high and shown only while their HasImage property is
        /// true. Inside, both images and the camera icon share one grid cell, and the icon, added
        /// last, is drawn on top.
        /// </summary>
        private static StackLayout CreateImageFrame(int row, string fotoPath, string imagePath, FontAwesomeIcon camara, string hasImagePath) {
            var frame = new StackLayout {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = (Color)FindStaticResource("TranslucidBlue"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(frame, row);
            if (hasImagePath != null) {
                frame.HeightRequest = 250;
                frame.SetBinding(VisualElement.IsVisibleProperty, hasImagePath);
            }

            var imageGrid = new Grid {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var foto = new Image { VerticalOptions = LayoutOptions.CenterAndExpand };
            foto.SetBinding(Image.SourceProperty, fotoPath);
            imageGrid.Children.Add(foto);

            var image = new Image {
                Aspect = global::Xamarin.Forms.Aspect.AspectFill,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            image.SetBinding(Image.SourceProperty, imagePath);
            imageGrid.Children.Add(image);

            imageGrid.Children.Add(camara);
            frame.Children.Add(imageGrid);
            return frame;
        }

        private static string Translate(string key) {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Looks only in the application's resources, never the page's; the indexer throws when the
        /// key is absent.
        /// </summary>
        private static object FindStaticResource(string key) {
            return Application.Current.Resources[key];
        }
    }
}
