/*
 * Builds, in code, a form for creating a guest pass and binds it to a NuevoPaseInvitadoViewModel
 * made from the pass type id and label. The entries, date pickers, switches and area picker bind
 * to properties of Pase and to flags on the view model. The event handlers adjust the end-date
 * limits and the visibility flags on that view model. When the view model sets Close to true, the
 * page unsubscribes and pops itself. The parameterless constructor builds the layout without a
 * view model, so every handler returns early.
 */
using System.ComponentModel;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Common;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DradeVo.App.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NuevoPaseInvitadoPage : ContentPage {
        private Label LabelTitle;
        private Label LabelInvitado;
        private Entry EntryInvitado;
        private Label LabelInvitadoApp;
        private Entry EntryInvitadoApp;
        private Label LabelInvitadoApm;
        private Entry EntryInvitadoApm;
        private Label LabelInvitadoSimple;
        private Entry EntryInvitadoSimple;
        private Entry EntryInvitadoApSimple;
        private Label LabelFecha;
        private DatePicker DpFecha;
        private Label LabelFechaFin;
        private DatePicker DpFechaFin;
        private Label LabelCorreo;
        private Entry EntryCorreo;
        private StackLayout StackPaseLimitado;
        private Label LabelPaseLimitado;
        private Switch SwitchPaseLimitado;
        private FontAwesomeIcon PasLimitado;
        private StackLayout StackRequiereEstacionamiento;
        private Label LabelEstacionamiento;
        private Switch SwitchEstacionamiento;
        private Label LabelZona;

        public NuevoPaseInvitadoPage() {
            this.InitializeComponent();
        }

        private NuevoPaseInvitadoViewModel _vm;

        public NuevoPaseInvitadoPage(int idTipoPaseInvitado, string etiqueta) {
            NavigationPage.SetHasNavigationBar(this, false);
            this.InitializeComponent();
            _vm = new NuevoPaseInvitadoViewModel(idTipoPaseInvitado, etiqueta);
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
        }

        private async void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // The view model sets Close once the pass has been saved.
            if (e.PropertyName == nameof(_vm.Close) && _vm.Close) {
                // Unsubscribing before the pop keeps a later Close change from popping the page a
                // second time.
                _vm.PropertyChanged -= VmOnPropertyChanged;
                await Navigation.PopAsync();
            }
        }

        private void DpFecha_OnDateSelected(object sender, DateChangedEventArgs e) {
            if (_vm == null)
                return;
            // The end date may be up to 10 days after the start; with a one-day pass (no end date
            // shown) it is the start date itself.
            _vm.MinFechaFinal = e.NewDate;
            _vm.MaxFechaFinal = e.NewDate.AddDays(10);
            // The end date is also pulled forward when it falls before the new start. For example,
            // picking day 5 while the end date is day 3 sets the end to day 5, with a maximum of
            // day 15.
            if (DpFechaFin != null && (!_vm.FechaFinVisible || DpFechaFin.Date < e.NewDate))
                DpFechaFin.Date = e.NewDate;
        }

        private async void SwitchPaseLimitado_OnToggled(object sender, ToggledEventArgs e) {
            if (_vm == null)
                return;
            _vm.ShowPasLimitado = e.Value;
            // The notice is shown only when the switch turns on and the view model has non-blank
            // text for it.
            if (e.Value && !string.IsNullOrWhiteSpace(_vm.PaseLimit))
                await DisplayAlert(Translate("PaseLimitado"), _vm.PaseLimit, "OK");
        }

        private void SwitchEstacionamiento_OnToggled(object sender, ToggledEventArgs e) {
            if (_vm == null)
                return;
            // With parking, the destination area is asked for (secondary passes have none).
            _vm.ShowZonaDestino = e.Value && _vm.IdTipoPaseInvitado != 149;
        }

        /// <summary>
        /// The full name rows (1–3) and the simple name row (1) overlap in the grid, and their
        /// IsVisibleNombreCompleto and IsVisibleNombreSimple bindings decide which set is shown.
        /// The loading indicator shares row 0 of the root grid, so it covers the form while
        /// IsLoading is true.
        /// </summary>
        private void InitializeComponent() {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Title = "Nuevo Pase de Invitado";
            BackgroundColor = (Color)Application.Current.Resources["BasePageColor"];

            var rootGrid = new Grid {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.FromHex("#F5F5F5")
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var mainGrid = new Grid();
            Grid.SetRow(mainGrid, 0);
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var headerImage = new CachedImage {
                FadeAnimationEnabled = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Source = ImageSource.FromFile("degradado_simple.png"),
                Margin = new Thickness(0, -80, 0, 0),
                HeightRequest = 130,
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.Fill
            };
            Grid.SetRow(headerImage, 0);
            Grid.SetRowSpan(headerImage, 2);
            mainGrid.Children.Add(headerImage);

            var navigation = new MainLabelNavigation {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(navigation, 0);
            navigation.SetBinding(MainLabelNavigation.LabelTextProperty, "Titulo");
            navigation.SetValue(MainLabelNavigation.IsVisibleMenuProperty, false);
            mainGrid.Children.Add(navigation);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 2);

            var contentGrid = new Grid {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var formGrid = new Grid {
                Padding = new Thickness(10, 0, 10, 10),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(formGrid, 1);
            for (int i = 0; i < 12; i++) {
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            // Title
            var titleStack = CreateRowStack(0, StackOrientation.Vertical);
            LabelTitle = new Label {
                Text = Translate("TituloDatosPaseInvitado"),
                FontSize = 17,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 10, 0, 0),
                FontAttributes = FontAttributes.Bold
            };
            LabelTitle.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            titleStack.Children.Add(LabelTitle);
            formGrid.Children.Add(titleStack);

            // Full name
            var nombreStack = CreateRowStack(1, StackOrientation.Vertical);
            nombreStack.SetBinding(IsVisibleProperty, "IsVisibleNombreCompleto");
            LabelInvitado = CreateFieldLabel("NombreInvitado");
            nombreStack.Children.Add(LabelInvitado);
            EntryInvitado = new Entry {
                Keyboard = Keyboard.Text,
                Placeholder = "",
                Margin = new Thickness(0, 0, 0, 0)
            };
            EntryInvitado.SetBinding(Entry.TextProperty, "Pase.NombreInvitado");
            nombreStack.Children.Add(EntryInvitado);
            formGrid.Children.Add(nombreStack);

            var apellidoPaternoStack = CreateRowStack(2, StackOrientation.Vertical);
            apellidoPaternoStack.SetBinding(IsVisibleProperty, "IsVisibleNombreCompleto");
            LabelInvitadoApp = CreateFieldLabel("ApellidoPaternoInvitado");
            apellidoPaternoStack.Children.Add(LabelInvitadoApp);
            EntryInvitadoApp = new Entry {
                Keyboard = Keyboard.Text,
                Placeholder = "",
                Margin = new Thickness(0, 0, 0, 0)
            };
            EntryInvitadoApp.SetBinding(Entry.TextProperty, "Pase.ApellidoPInvitado");
            apellidoPaternoStack.Children.Add(EntryInvitadoApp);
            formGrid.Children.Add(apellidoPaternoStack);

            var apellidoMaternoStack = CreateRowStack(3, StackOrientation.Vertical);
            apellidoMaternoStack.SetBinding(IsVisibleProperty, "IsVisibleNombreCompleto");
            LabelInvitadoApm = CreateFieldLabel("ApellidoMaternoInvitado");
            apellidoMaternoStack.Children.Add(LabelInvitadoApm);
            EntryInvitadoApm = new Entry {
                Placeholder = "",
                Keyboard = Keyboard.Text,
                Margin = new Thickness(0, 0, 0, 0)
            };
            EntryInvitadoApm.SetBinding(Entry.TextProperty, "Pase.ApellidoMInvitado");
            apellidoMaternoStack.Children.Add(EntryInvitadoApm);
            formGrid.Children.Add(apellidoMaternoStack);

            // Simple name
            var nombreSimpleStack = CreateRowStack(1, StackOrientation.Horizontal);
            nombreSimpleStack.SetBinding(IsVisibleProperty, "IsVisibleNombreSimple");

            var nombreSimpleColumn = new StackLayout {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            LabelInvitadoSimple = CreateFieldLabel("NombreInvitado");
            nombreSimpleColumn.Children.Add(LabelInvitadoSimple);
            EntryInvitadoSimple = new Entry {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "",
                Margin = new Thickness(0, 0, 0, 0)
            };
            EntryInvitadoSimple.SetBinding(Entry.TextProperty, "Pase.NombreInvitado");
            nombreSimpleColumn.Children.Add(EntryInvitadoSimple);
            nombreSimpleStack.Children.Add(nombreSimpleColumn);

            var apellidoSimpleColumn = new StackLayout {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            apellidoSimpleColumn.Children.Add(CreateFieldLabel("ApellidoPaternoInvitado"));
            EntryInvitadoApSimple = new Entry {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "",
                Margin = new Thickness(0, 0, 0, 0)
            };
            EntryInvitadoApSimple.SetBinding(Entry.TextProperty, "Pase.ApellidoPInvitado");
            apellidoSimpleColumn.Children.Add(EntryInvitadoApSimple);
            nombreSimpleStack.Children.Add(apellidoSimpleColumn);
            formGrid.Children.Add(nombreSimpleStack);

            // Dates
            var fechasStack = CreateRowStack(4, StackOrientation.Vertical);

            var fechaInicioStack = CreateRowStack(1, StackOrientation.Vertical);
            LabelFecha = new Label {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 10, 0, 0)
            };
            LabelFecha.SetBinding(Label.TextProperty, "FechaInicioText");
            LabelFecha.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            fechaInicioStack.Children.Add(LabelFecha);
            DpFecha = CreateDatePicker("Pase.Fecha");
            DpFecha.DateSelected += DpFecha_OnDateSelected;
            fechaInicioStack.Children.Add(DpFecha);
            fechasStack.Children.Add(fechaInicioStack);

            var fechaFinStack = CreateRowStack(1, StackOrientation.Vertical);
            fechaFinStack.SetBinding(IsVisibleProperty, "FechaFinVisible");
            LabelFechaFin = CreateFieldLabel("FechaFin");
            fechaFinStack.Children.Add(LabelFechaFin);
            DpFechaFin = CreateDatePicker("Pase.FechaFin");
            DpFechaFin.SetBinding(DatePicker.MaximumDateProperty, "MaxFechaFinal");
            DpFechaFin.SetBinding(DatePicker.MinimumDateProperty, "MinFechaFinal");
            fechaFinStack.Children.Add(DpFechaFin);
            fechasStack.Children.Add(fechaFinStack);
            formGrid.Children.Add(fechasStack);

            // Email
            var correoStack = CreateRowStack(5, StackOrientation.Vertical);
            LabelCorreo = CreateFieldLabel("CorreoOpcional");
            correoStack.Children.Add(LabelCorreo);
            EntryCorreo = new Entry {
                Placeholder = "",
                Keyboard = Keyboard.Email,
                Margin = new Thickness(0, 0, 0, 0)
            };
            EntryCorreo.SetBinding(Entry.TextProperty, "Pase.Correo");
            correoStack.Children.Add(EntryCorreo);
            formGrid.Children.Add(correoStack);

            // Limited pass
            StackPaseLimitado = CreateRowStack(6, StackOrientation.Horizontal);
            LabelPaseLimitado = CreateFieldLabel("PaseLimitado");
            StackPaseLimitado.Children.Add(LabelPaseLimitado);
            SwitchPaseLimitado = new Switch();
            SwitchPaseLimitado.Toggled += SwitchPaseLimitado_OnToggled;
            SwitchPaseLimitado.SetBinding(Switch.IsToggledProperty, "Pase.PaseLimitado");
            StackPaseLimitado.Children.Add(SwitchPaseLimitado);
            formGrid.Children.Add(StackPaseLimitado);

            var paseLimitadoInfoStack = CreateRowStack(7, StackOrientation.Vertical);
            paseLimitadoInfoStack.SetBinding(IsVisibleProperty, "ShowPasLimitado");
            PasLimitado = new FontAwesomeIcon {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Text = DradeVo.App.Icon.FAInfoCircle,
                FontSize = 30,
                Margin = new Thickness(35, 5, 10, 0),
                TextColor = Color.FromHex("#001A33"),
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(PasLimitado, 0);
            Grid.SetColumn(PasLimitado, 2);
            paseLimitadoInfoStack.Children.Add(PasLimitado);
            formGrid.Children.Add(paseLimitadoInfoStack);

            // Parking
            StackRequiereEstacionamiento = CreateRowStack(8, StackOrientation.Horizontal);
            LabelEstacionamiento = CreateFieldLabel("RequiereEstacionamiento");
            StackRequiereEstacionamiento.Children.Add(LabelEstacionamiento);
            SwitchEstacionamiento = new Switch();
            SwitchEstacionamiento.Toggled += SwitchEstacionamiento_OnToggled;
            SwitchEstacionamiento.SetBinding(Switch.IsToggledProperty, "Pase.NecesitaEstacionamiento");
            StackRequiereEstacionamiento.Children.Add(SwitchEstacionamiento);
            formGrid.Children.Add(StackRequiereEstacionamiento);

            // Destination area
            var zonaStack = CreateRowStack(9, StackOrientation.Vertical);
            zonaStack.SetBinding(IsVisibleProperty, "ShowZonaDestino");
            LabelZona = CreateFieldLabel("ZonaDestino");
            zonaStack.Children.Add(LabelZona);
            var areaPicker = new Picker {
                Title = "Seleccione una area."
            };
            areaPicker.SetBinding(Picker.ItemsSourceProperty, "Areas");
            areaPicker.ItemDisplayBinding = new Binding("Nombre");
            areaPicker.SetBinding(Picker.SelectedItemProperty, "SelectedArea");
            zonaStack.Children.Add(areaPicker);
            formGrid.Children.Add(zonaStack);

            // Save
            var guardarButton = new GradientButton {
                Margin = new Thickness(0, 20, 0, 0),
                Text = Translate("GUARDARPASE"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(guardarButton, 10);
            guardarButton.SetBinding(GradientButton.CommandProperty, "GuardarPaseCommand");
            formGrid.Children.Add(guardarButton);

            var camposRequeridosLabel = new Label {
                Text = Translate("CamposRequeridos"),
                FontSize = 13,
                Margin = new Thickness(0, 10, 0, 0)
            };
            camposRequeridosLabel.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            Grid.SetRow(camposRequeridosLabel, 11);
            formGrid.Children.Add(camposRequeridosLabel);

            contentGrid.Children.Add(formGrid);
            scrollView.Content = contentGrid;
            mainGrid.Children.Add(scrollView);
            rootGrid.Children.Add(mainGrid);

            var loadingIndicator = new CustomActivityIndicator {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(loadingIndicator, 0);
            loadingIndicator.SetBinding(IsVisibleProperty, "IsLoading");
            rootGrid.Children.Add(loadingIndicator);

            Content = rootGrid;
        }

        /// <summary>
        /// Runs the translation markup extension outside XAML, with no service provider, and casts
        /// its result to a string.
        /// </summary>
        private static string Translate(string key) {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static StackLayout CreateRowStack(int row, StackOrientation orientation) {
            var stack = new StackLayout {
                Orientation = orientation,
                VerticalOptions = LayoutOptions.Start
            };
            // The row takes effect only when the stack is added directly to a Grid.
            Grid.SetRow(stack, row);
            return stack;
        }

        private static Label CreateFieldLabel(string textKey) {
            var label = new Label {
                Text = Translate(textKey),
                FontSize = 13,
                Margin = new Thickness(0, 10, 0, 0),
                FontAttributes = FontAttributes.Bold
            };
            // A dynamic resource lets the label color follow later changes to BorderTextColor.
            label.SetDynamicResource(Label.TextColorProperty, "BorderTextColor");
            return label;
        }

        private static DatePicker CreateDatePicker(string datePath) {
            var picker = new DatePicker();
            picker.SetDynamicResource(DatePicker.TextColorProperty, "BaseTextColor");
            // DatePicker.Date binds two-way by default, so a picked date is written back to the
            // bound Pase property.
            picker.SetBinding(DatePicker.DateProperty, datePath);
            picker.Format = "dddd, dd MMMM yyyy";
            picker.Margin = new Thickness(0, 0, 0, 0);
            return picker;
        }
    }
}
