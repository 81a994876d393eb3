/*
 * Builds the reservation form in code: pickers, bound labels and buttons stacked in a scrolling
 * grid, with a loading indicator overlaid in the same root row.
 */
namespace DradeVo.App.Views
{
    using DradeVo.App.Converters;
    using DradeVo.App.Helpers;
    using DradeVo.App.Views.Common;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class NuevoEventoPage : ContentPage
    {
        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Title = "Nueva Reservación";
            BackgroundColor = (Color)Application.Current.Resources["BasePageColor"];
            Resources.Add("InvertBoolConverter", new NegateBooleanConverter());

            // Header
            var headerImage = new FFImageLoading.Forms.CachedImage
            {
                FadeAnimationEnabled = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = "degradado_simple.png",
                Margin = new Thickness(0, -80, 0, 0),
                HeightRequest = 130,
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFill
            };
            Grid.SetRow(headerImage, 0);
            Grid.SetRowSpan(headerImage, 2);

            var navigationLabel = new MainLabelNavigation
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LabelText = Translate("NuevaReservación")
            };
            navigationLabel.SetValue(MainLabelNavigation.IsVisibleMenuProperty, false);
            Grid.SetRow(navigationLabel, 0);

            // Zone
            var zonaLabel = new Label
            {
                Text = Translate("ZonaP"),
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            };
            zonaLabel.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");

            var zonasPicker = new Picker
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Title = Translate("SeleccioneZona")
            };
            zonasPicker.SelectedIndexChanged += Picker_OnZonaSelectedIndexChanged;

            var zonaStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(zonaStack, 0);
            zonaStack.Children.Add(zonaLabel);
            zonaStack.Children.Add(zonasPicker);

            // Area
            var areaLabel = new Label
            {
                Text = Translate("Areap"),
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            };
            areaLabel.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");

            var areasPicker = new Picker
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Title = Translate("SeleccioneUnaArea")
            };
            areasPicker.SelectedIndexChanged += Picker_OnSelectedIndexChanged;
            areasPicker.Focused += AreasPicker_OnFocused;

            var areaStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(areaStack, 1);
            areaStack.Children.Add(areaLabel);
            areaStack.Children.Add(areasPicker);

            // Number of people
            var personasLabel = new Label
            {
                Text = Translate("NumeroDePersonas"),
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            };
            personasLabel.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");

            var reservaPicker = new Picker
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                Title = Translate("SeleccioneSusReservaciones")
            };
            reservaPicker.SelectedIndexChanged += Picker_OnSelectedIndexChangedNum;

            var personasStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(personasStack, 2);
            personasStack.Children.Add(personasLabel);
            personasStack.Children.Add(reservaPicker);

            // Participants
            var participantesLabel = new Label
            {
                Text = "Participantes:",
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            };
            participantesLabel.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");

            var participantesInputs = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var participantesStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(participantesStack, 3);
            participantesStack.SetBinding(VisualElement.IsVisibleProperty, "RequiereParticipantes");
            participantesStack.Children.Add(participantesLabel);
            participantesStack.Children.Add(participantesInputs);

            // Schedule
            var horariosLabel = new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            };
            horariosLabel.SetBinding(Label.TextProperty, "TextoLabelHorarios");
            horariosLabel.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");

            var horarioLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 13
            };
            horarioLabel.SetBinding(Label.TextProperty, "HorarioEvento.Texto");
            horarioLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
            horarioLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleHorario");

            var fechasLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 13
            };
            fechasLabel.SetBinding(Label.TextProperty, "FechasEvento.FechasTexto");
            fechasLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
            fechasLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleFechas");

            var horariosStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(horariosStack, 4);
            horariosStack.Children.Add(horariosLabel);
            horariosStack.Children.Add(horarioLabel);
            horariosStack.Children.Add(fechasLabel);

            // Schedule button
            var horariosButton = new GradientButtonSec
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            horariosButton.Clicked += Button_OnClicked;
            horariosButton.SetBinding(GradientButtonSec.TextProperty, "TextoBotonSeleccionarHorarios");

            var botonStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(botonStack, 5);
            botonStack.Children.Add(horariosButton);

            // Resources
            var recursoLabel = new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            };
            recursoLabel.SetBinding(Label.TextProperty, "Area.SeleccioneRecursoLabel");
            recursoLabel.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");

            var recursoPicker = new Picker
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill
            };
            recursoPicker.SetBinding(Picker.TitleProperty, "Area.SeleccioneRecursoLabel");
            recursoPicker.SelectedIndexChanged += RecursoPicker_OnSelectedIndexChanged;
            recursoPicker.SetBinding(VisualElement.IsVisibleProperty, "HasRecursosDisponibles");

            var sinRecursosLabel = new Label
            {
                Margin = new Thickness(0),
                FontSize = 13
            };
            sinRecursosLabel.SetBinding(Label.TextProperty, "Area.SinRecursosLabel");
            sinRecursosLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
            sinRecursosLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("HasRecursosDisponibles", converter: (IValueConverter)Resources["InvertBoolConverter"]));

            var recursosStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(recursosStack, 6);
            recursosStack.SetBinding(VisualElement.IsVisibleProperty, "HasRecursos");
            recursosStack.Children.Add(recursoLabel);
            recursosStack.Children.Add(recursoPicker);
            recursosStack.Children.Add(sinRecursosLabel);

            // Notes
            var observacionesLabel = new Label
            {
                Text = Translate("ObservacionesP"),
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            };
            observacionesLabel.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");

            var descripcionEntry = new Entry
            {
                Margin = new Thickness(0)
            };
            descripcionEntry.SetBinding(Entry.TextProperty, "Evento.Descripcion", BindingMode.TwoWay);

            var observacionesStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(observacionesStack, 7);
            observacionesStack.Children.Add(observacionesLabel);
            observacionesStack.Children.Add(descripcionEntry);

            // Tolerance and save
            var toleranciaLabel = new Label
            {
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            };
            toleranciaLabel.SetBinding(Label.TextProperty, "TextoTolerancia");
            toleranciaLabel.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            toleranciaLabel.SetBinding(VisualElement.IsVisibleProperty, "HasTolerancia");

            var guardarButton = new GradientButton
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Text = Translate("GUARDARRESERVACION")
            };
            guardarButton.SetBinding(GradientButton.CommandProperty, "GuardarEventoCommand");

            var guardarStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(guardarStack, 8);
            guardarStack.Children.Add(toleranciaLabel);
            guardarStack.Children.Add(guardarButton);

            // Form grid
            var formGrid = new Grid
            {
                Padding = new Thickness(10, 0, 10, 10),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(formGrid, 1);
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.Children.Add(zonaStack);
            formGrid.Children.Add(areaStack);
            formGrid.Children.Add(personasStack);
            formGrid.Children.Add(participantesStack);
            formGrid.Children.Add(horariosStack);
            formGrid.Children.Add(botonStack);
            formGrid.Children.Add(recursosStack);
            formGrid.Children.Add(observacionesStack);
            formGrid.Children.Add(guardarStack);

            var contentGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            for (var i = 0; i < 7; i++)
            {
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            contentGrid.Children.Add(formGrid);

            var scrollView = new ScrollView
            {
                Content = contentGrid
            };
            Grid.SetRow(scrollView, 1);

            var mainGrid = new Grid
            {
                BackgroundColor = new Color(0.9607843160629272d, 0.9607843160629272d, 0.9607843160629272d, 1d)
            };
            Grid.SetRow(mainGrid, 0);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.Children.Add(headerImage);
            mainGrid.Children.Add(navigationLabel);
            mainGrid.Children.Add(scrollView);

            // Loading indicator
            var activityIndicator = new CustomActivityIndicator
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(activityIndicator, 0);
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            var rootGrid = new Grid();
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.Children.Add(mainGrid);
            rootGrid.Children.Add(activityIndicator);

            // Named elements
            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ZonasPicker", zonasPicker);
            if (zonasPicker.StyleId == null)
                zonasPicker.StyleId = "ZonasPicker";
            nameScope.RegisterName("AreasPicker", areasPicker);
            if (areasPicker.StyleId == null)
                areasPicker.StyleId = "AreasPicker";
            nameScope.RegisterName("Reserva", reservaPicker);
            if (reservaPicker.StyleId == null)
                reservaPicker.StyleId = "Reserva";
            nameScope.RegisterName("StackParticipantes", participantesStack);
            if (participantesStack.StyleId == null)
                participantesStack.StyleId = "StackParticipantes";
            nameScope.RegisterName("StackParticipantesInputs", participantesInputs);
            if (participantesInputs.StyleId == null)
                participantesInputs.StyleId = "StackParticipantesInputs";
            nameScope.RegisterName("RecursoPicker", recursoPicker);
            if (recursoPicker.StyleId == null)
                recursoPicker.StyleId = "RecursoPicker";

            ZonasPicker = zonasPicker;
            AreasPicker = areasPicker;
            Reserva = reservaPicker;
            StackParticipantes = participantesStack;
            StackParticipantesInputs = participantesInputs;
            RecursoPicker = recursoPicker;

            Content = rootGrid;
        }

        private static string Translate(string key)
        {
            // Invokes the translate extension directly, passing no service provider, to get a
            // key's localized text.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
