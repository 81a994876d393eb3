/*
 * Builds the incident-report page in code. It has a zone picker, a description entry, five photo
 * slots, add-photo and save buttons, and a loading overlay, all bound by property path to the
 * binding context. The controls stored in the page's fields are created first and registered in
 * the page's name scope before layout, so they can be found by name. Colors and the icon font come
 * from FindStaticResource, and visible text comes from Translate.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using DradeVo.App;
using DradeVo.App.Helpers;
using DradeVo.App.Views.Common;

namespace DradeVo.App.Views
{
    public partial class NuevoIncidenteSeguridadPage : ContentPage
    {
        private void InitializeComponent()
        {
            LabelZona = new Label();
            ZonasPicker = new Picker();
            LabelDescripcion = new Label();
            EntryDescripcion = new Entry();
            ImagenIncidente = new StackLayout();
            Camara = new FontAwesomeIcon();
            ImagenIncidente1 = new StackLayout();
            Camara1 = new FontAwesomeIcon();
            ImagenIncidente2 = new StackLayout();
            Camara2 = new FontAwesomeIcon();
            ImagenIncidente3 = new StackLayout();
            Camara3 = new FontAwesomeIcon();
            ImagenIncidente4 = new StackLayout();
            Camara4 = new FontAwesomeIcon();

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "LabelZona", LabelZona);
            RegisterName(nameScope, "ZonasPicker", ZonasPicker);
            RegisterName(nameScope, "LabelDescripcion", LabelDescripcion);
            RegisterName(nameScope, "EntryDescripcion", EntryDescripcion);
            RegisterName(nameScope, "ImagenIncidente", ImagenIncidente);
            RegisterName(nameScope, "Camara", Camara);
            RegisterName(nameScope, "ImagenIncidente1", ImagenIncidente1);
            RegisterName(nameScope, "Camara1", Camara1);
            RegisterName(nameScope, "ImagenIncidente2", ImagenIncidente2);
            RegisterName(nameScope, "Camara2", Camara2);
            RegisterName(nameScope, "ImagenIncidente3", ImagenIncidente3);
            RegisterName(nameScope, "Camara3", Camara3);
            RegisterName(nameScope, "ImagenIncidente4", ImagenIncidente4);
            RegisterName(nameScope, "Camara4", Camara4);

            BackgroundColor = FindStaticResource<Color>("BasePageColor");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var rootGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0),
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var mainGrid = new Grid();
            Grid.SetRow(mainGrid, 0);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var headerImage = new CachedImage
            {
                Margin = new Thickness(0, -80, 0, 0),
                Aspect = Aspect.Fill,
                FadeAnimationEnabled = false,
                HeightRequest = 130,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = ImageSource.FromFile("degradado_simple.png"),
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(headerImage, 0);
            Grid.SetRowSpan(headerImage, 2);
            mainGrid.Children.Add(headerImage);

            var navigation = new MainLabelNavigation
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(navigation, 0);
            navigation.SetValue(MainLabelNavigation.IsVisibleMenuProperty, false);
            navigation.LabelText = Translate("NuevoIncidenteM");
            mainGrid.Children.Add(navigation);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 2);

            var scrollGrid = new Grid
            {
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var formGrid = new Grid
            {
                Padding = new Thickness(10, 0, 10, 10),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(formGrid, 0);
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(250) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var zonaLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(zonaLayout, 0);

            LabelZona.Margin = new Thickness(0, 10, 0, 0);
            LabelZona.FontAttributes = FontAttributes.Bold;
            LabelZona.FontSize = 13;
            LabelZona.Text = Translate("ZonaP");
            LabelZona.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            zonaLayout.Children.Add(LabelZona);

            ZonasPicker.Title = Translate("SeleccioneZona");
            ZonasPicker.Margin = new Thickness(0, 0, 0, 0);
            ZonasPicker.SelectedIndexChanged += ZonasPicker_OnSelectedIndexChanged;
            ZonasPicker.SetDynamicResource(Picker.TextColorProperty, "BaseTextColor");
            zonaLayout.Children.Add(ZonasPicker);
            formGrid.Children.Add(zonaLayout);

            var descripcionLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(descripcionLayout, 1);

            LabelDescripcion.Margin = new Thickness(0, 10, 0, 0);
            LabelDescripcion.FontAttributes = FontAttributes.Bold;
            LabelDescripcion.FontSize = 13;
            LabelDescripcion.Text = Translate("DescripciónP");
            LabelDescripcion.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            descripcionLayout.Children.Add(LabelDescripcion);

            EntryDescripcion.Margin = new Thickness(0, 0, 0, 0);
            EntryDescripcion.SetBinding(Entry.TextProperty, "Incidente.Descripcion");
            EntryDescripcion.SetDynamicResource(Entry.TextColorProperty, "BaseTextColor");
            descripcionLayout.Children.Add(EntryDescripcion);
            formGrid.Children.Add(descripcionLayout);

            ConfigureFotoLayout(ImagenIncidente, Camara, 3, "Incidente.Foto", "Image");
            formGrid.Children.Add(ImagenIncidente);

            ConfigureFotoLayout(ImagenIncidente1, Camara1, 4, "Incidente.Foto1", "Image1");
            ImagenIncidente1.HeightRequest = 250;
            ImagenIncidente1.SetBinding(VisualElement.IsVisibleProperty, "HasImage1");
            formGrid.Children.Add(ImagenIncidente1);

            ConfigureFotoLayout(ImagenIncidente2, Camara2, 5, "Incidente.Foto2", "Image2");
            ImagenIncidente2.HeightRequest = 250;
            ImagenIncidente2.SetBinding(VisualElement.IsVisibleProperty, "HasImage2");
            formGrid.Children.Add(ImagenIncidente2);

            ConfigureFotoLayout(ImagenIncidente3, Camara3, 6, "Incidente.Foto3", "Image3");
            ImagenIncidente3.HeightRequest = 250;
            ImagenIncidente3.SetBinding(VisualElement.IsVisibleProperty, "HasImage3");
            formGrid.Children.Add(ImagenIncidente3);

            ConfigureFotoLayout(ImagenIncidente4, Camara4, 7, "Incidente.Foto4", "Image4");
            ImagenIncidente4.HeightRequest = 250;
            ImagenIncidente4.SetBinding(VisualElement.IsVisibleProperty, "HasImage4");
            formGrid.Children.Add(ImagenIncidente4);

            var agregarFotoButton = new GradientButtonSec
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(agregarFotoButton, 8);
            agregarFotoButton.Clicked += GradientButtonSec_OnClicked;
            agregarFotoButton.SetBinding(VisualElement.IsVisibleProperty, "FaltanFotos");
            agregarFotoButton.Text = Translate("AGREGAROTRAFOTO");
            formGrid.Children.Add(agregarFotoButton);

            var guardarButton = new GradientButton
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(guardarButton, 9);
            guardarButton.SetBinding(GradientButton.CommandProperty, "GuardarIncidenteCommand");
            guardarButton.Text = Translate("GUARDARINCIDENTE");
            formGrid.Children.Add(guardarButton);

            scrollGrid.Children.Add(formGrid);
            scrollView.Content = scrollGrid;
            mainGrid.Children.Add(scrollView);
            rootGrid.Children.Add(mainGrid);

            var activityIndicator = new CustomActivityIndicator
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(activityIndicator, 0);
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            rootGrid.Children.Add(activityIndicator);

            Content = rootGrid;
        }

        /// <summary>
        /// Places one photo slot at the given form row. The Image bound to fotoPath and the one
        /// bound to imagePath share a single grid cell, and the camera icon is added last so it
        /// draws on top of both.
        /// </summary>
        private void ConfigureFotoLayout(StackLayout layout, FontAwesomeIcon camara, int row, string fotoPath, string imagePath)
        {
            Grid.SetRow(layout, row);
            layout.Margin = new Thickness(0, 10, 0, 0);
            layout.BackgroundColor = FindStaticResource<Color>("TranslucidBlue");
            layout.HorizontalOptions = LayoutOptions.EndAndExpand;
            layout.VerticalOptions = LayoutOptions.FillAndExpand;

            var fotoGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var foto = new Image { VerticalOptions = LayoutOptions.CenterAndExpand };
            foto.SetBinding(Image.SourceProperty, fotoPath);
            fotoGrid.Children.Add(foto);

            var image = new Image
            {
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            image.SetBinding(Image.SourceProperty, imagePath);
            fotoGrid.Children.Add(image);

            camara.FontFamily = FindStaticResource<string>("IconsFontFamily");
            camara.FontSize = 25;
            camara.HorizontalOptions = LayoutOptions.CenterAndExpand;
            camara.Text = DradeVo.App.Icon.FACamera;
            camara.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            camara.VerticalOptions = LayoutOptions.CenterAndExpand;
            camara.VerticalTextAlignment = TextAlignment.Center;
            fotoGrid.Children.Add(camara);

            layout.Children.Add(fotoGrid);
        }

        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // Only fills StyleId when it is still unset, so a value that is already present is
            // kept.
            if (element.StyleId == null)
                element.StyleId = name;
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private T FindStaticResource<T>(string key)
        {
            object value;
            // Page resources are searched before application resources, and a key missing from
            // both throws KeyNotFoundException.
            if (!Resources.TryGetValue(key, out value) && !Application.Current.Resources.TryGetValue(key, out value))
                throw new KeyNotFoundException(key);

            if (value is T typed)
                return typed;

            // If the stored value isn't a T, an implicit conversion declared on the value's own
            // type and returning exactly T is tried before a plain cast, which fails on a
            // mismatch.
            var implicitOperator = value?.GetType().GetMethod("op_Implicit", new[] { value.GetType() });
            if (implicitOperator != null && implicitOperator.ReturnType == typeof(T))
                return (T)implicitOperator.Invoke(null, new[] { value });

            return (T)value;
        }
    }
}
