/*
 * Builds the Comunicados page's visual tree in code and installs it as the page content. A single
 * outer grid, titulo, holds everything. Row 0 carries two alternative headers: one is visible when
 * IsTab is true and the other when it is false. Row 1 layers an empty-state message under the item
 * list, and an activity indicator covers both rows. Three DataTemplates, each backed by a loader
 * whose LoadDataTemplate builds a cell, go into the page's resources along with a template
 * selector and a negating converter.
 */
using DradeVo.App.Converters;
using DradeVo.App.Helpers;
using DradeVo.App.Views.Common;
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    public partial class ComunicadosPage : ContentPage
    {
        /// <summary>
        /// Creates every element first, then configures and nests them. Bindings resolve against
        /// the page's BindingContext, which is expected to expose IsTab, Comunicados,
        /// SinComunicados, IsLoading and BuscarCommand.
        /// </summary>
        private void InitializeComponent ()
        {
            var ComunicadosContent = this;
            var titulo = new Grid ();
            var BackgroundGradient = new Image ();
            var ImagenLogo = new Image ();
            var tituloTab = new Grid ();
            var LabelNombre = new Label ();
            var IconTab = new Image ();
            var tituloPage = new Grid ();
            var BGImage = new FFImageLoading.Forms.CachedImage ();
            var navegacion = new MainLabelNavigation ();
            var emptyLayout = new Grid ();
            var emptyLbl = new Label ();
            // RetainElement keeps one cell per item instead of recycling cells, so the template's
            // loader runs for every item that gets a cell.
            var comunicadosListView = new ListView (ListViewCachingStrategy.RetainElement);
            var ActivityLoading = new CustomActivityIndicator ();

            // Copies the locals into the page's fields so other members of the page can reach
            // these elements after construction.
            this.ComunicadosContent = ComunicadosContent;
            this.ImagenLogo = ImagenLogo;
            this.LabelNombre = LabelNombre;
            this.comunicadosListView = comunicadosListView;

            // The dictionary is attached to the page before the templates exist.
            // ComunicadoItemTemplate looks keys up here first and falls back to the application's
            // resources.
            var resources = new ResourceDictionary ();
            ComunicadosContent.Resources = resources;

            var conImagenLoader = new ConImagenLoader { root = ComunicadosContent };
            // The DataTemplate stores the loader's LoadDataTemplate as its factory, so no cell is
            // built here; one is created each time the list needs a cell from this template.
            var comunicadoConImagen = new DataTemplate (conImagenLoader.LoadDataTemplate);
            conImagenLoader.parentValues = new object[] { comunicadoConImagen, resources, ComunicadosContent };
            // Keys must be unique within the dictionary; adding a key that is already present
            // throws.
            resources.Add ("ComunicadoConImagen", comunicadoConImagen);

            var sinImagenLoader = new SinImagenLoader { root = ComunicadosContent };
            var comunicadoSinImagen = new DataTemplate (sinImagenLoader.LoadDataTemplate);
            sinImagenLoader.parentValues = new object[] { comunicadoSinImagen, resources, ComunicadosContent };
            resources.Add ("ComunicadoSinImagen", comunicadoSinImagen);

            var cgbLoader = new CgbLoader { root = ComunicadosContent };
            var comunicadosCGB = new DataTemplate (cgbLoader.LoadDataTemplate);
            cgbLoader.parentValues = new object[] { comunicadosCGB, resources, ComunicadosContent };
            resources.Add ("ComunicadosCGB", comunicadosCGB);

            var negateBooleanConverter = new NegateBooleanConverter ();
            // The selector is stored under its own key and holds references to all three
            // templates.
            resources.Add ("ComunicadosTemplateSelector", new ComunicadosTemplateSelector {
                ComunicadoConImagen = comunicadoConImagen,
                ComunicadoSinImagem = comunicadoSinImagen,
                ComunicadoCGB = comunicadosCGB
            });
            resources.Add ("NegateBooleanConverter", negateBooleanConverter);

            // On iOS this keeps page content inside the safe area, clear of the status bar and
            // screen corners; it is an iOS-specific property that only iOS reads.
            ComunicadosContent.SetValue (global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            // Reads the colour from the application-wide dictionary, so Application.Current must
            // exist and hold BasePageColor as a Color.
            ComunicadosContent.BackgroundColor = (Color)Application.Current.Resources["BasePageColor"];

            titulo.SetValue (Grid.RowSpacingProperty, 0d);
            titulo.SetValue (VisualElement.BackgroundColorProperty, new Color (0.9607843160629272, 0.9607843160629272, 0.9607843160629272, 1d));
            titulo.SetValue (View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            // An Auto row sized to the header content and a star row that takes the remaining
            // height for the list.
            titulo.RowDefinitions.Add (new RowDefinition { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("Auto") });
            titulo.RowDefinitions.Add (new RowDefinition { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("*") });
            // Star widths split the width 7 to 3: on a 360-unit-wide page the left column gets 252
            // units and the right column gets 108.
            titulo.ColumnDefinitions.Add (new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("7*") });
            titulo.ColumnDefinitions.Add (new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("3*") });

            // The negative top margin lifts the gradient 80 units above its cell. With the 230
            // height set below, it reaches 150 units below the grid's top edge.
            BackgroundGradient.SetValue (View.MarginProperty, new Thickness (0, -80, 0, 0));
            // Spanning both columns, and both rows further down, puts the gradient behind the tab
            // header and the top of the list area.
            BackgroundGradient.SetValue (Grid.ColumnSpanProperty, 2);
            BackgroundGradient.SetValue (View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            BackgroundGradient.SetValue (Image.SourceProperty, (ImageSource)new ImageSourceConverter ().ConvertFromInvariantString ("degradado.png"));
            BackgroundGradient.SetValue (VisualElement.HeightRequestProperty, 230d);
            BackgroundGradient.SetValue (Grid.RowProperty, 0);
            BackgroundGradient.SetValue (Grid.RowSpanProperty, 2);
            BackgroundGradient.SetValue (View.VerticalOptionsProperty, LayoutOptions.Start);
            BackgroundGradient.SetValue (Image.AspectProperty, Aspect.Fill);
            // The gradient, the logo and the tab title block are all bound to IsTab, so they
            // appear together and only while IsTab is true.
            BackgroundGradient.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsTab"));
            titulo.Children.Add (BackgroundGradient);

            ImagenLogo.SetValue (Grid.RowProperty, 0);
            ImagenLogo.SetValue (Grid.ColumnProperty, 1);
            ImagenLogo.SetValue (View.MarginProperty, new Thickness (0, 10, 20, 0));
            ImagenLogo.SetValue (View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            ImagenLogo.SetValue (View.VerticalOptionsProperty, LayoutOptions.Center);
            ImagenLogo.SetValue (VisualElement.HeightRequestProperty, 90d);
            ImagenLogo.SetValue (Image.AspectProperty, Aspect.AspectFill);
            ImagenLogo.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsTab"));
            titulo.Children.Add (ImagenLogo);

            // The title block takes the left, 7-star column of row 0, and the logo sits in the
            // right column; both lie over the gradient.
            tituloTab.SetValue (Grid.RowProperty, 0);
            tituloTab.SetValue (Grid.ColumnProperty, 0);
            tituloTab.SetValue (View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
            tituloTab.SetValue (View.MarginProperty, new Thickness (20, 10, 0, 10));
            tituloTab.SetValue (VisualElement.HeightRequestProperty, 90d);
            tituloTab.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsTab"));
            tituloTab.RowDefinitions.Add (new RowDefinition { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("Auto") });
            tituloTab.RowDefinitions.Add (new RowDefinition { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("Auto") });
            LabelNombre.SetValue (Grid.RowProperty, 0);
            // The text is resolved once, at build time, from the translation key. It is a plain
            // value, not a binding, so it does not refresh on its own.
            LabelNombre.Text = (string)new TranslateExtension { Text = "Comunicados" }.ProvideValue (null);
            LabelNombre.SetValue (Label.FontSizeProperty, new FontSizeConverter ().ConvertFromInvariantString ("14"));
            LabelNombre.SetValue (View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
            LabelNombre.SetValue (Label.TextColorProperty, Color.White);
            tituloTab.Children.Add (LabelNombre);
            IconTab.SetValue (Grid.RowProperty, 1);
            IconTab.SetValue (View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
            IconTab.SetValue (Image.SourceProperty, (ImageSource)new ImageSourceConverter ().ConvertFromInvariantString ("logo_vellaro_blanco.png"));
            IconTab.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            IconTab.SetValue (Image.AspectProperty, Aspect.AspectFill);
            tituloTab.Children.Add (IconTab);
            titulo.Children.Add (tituloTab);

            // The alternative header fills row 0 across both columns, the same cell the tab
            // elements use.
            tituloPage.SetValue (Grid.RowSpacingProperty, 0d);
            tituloPage.SetValue (Grid.RowProperty, 0);
            tituloPage.SetValue (Grid.ColumnProperty, 0);
            tituloPage.SetValue (Grid.ColumnSpanProperty, 2);
            tituloPage.SetValue (VisualElement.HeightRequestProperty, 50d);
            tituloPage.SetValue (View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            // The negating converter inverts IsTab, which makes this header and the three tab
            // elements mutually exclusive in the shared row.
            tituloPage.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsTab", converter: negateBooleanConverter));
            tituloPage.RowDefinitions.Add (new RowDefinition { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("50") });
            tituloPage.RowDefinitions.Add (new RowDefinition { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("*") });
            BGImage.SetValue (FFImageLoading.Forms.CachedImage.FadeAnimationEnabledProperty, false);
            BGImage.SetValue (View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            BGImage.SetValue (FFImageLoading.Forms.CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter ().ConvertFromInvariantString ("degradado_simple.png"));
            // This gradient is also lifted 80 units. With height 130 its bottom edge lands 50
            // units below the header's top, level with the fixed 50-unit first row.
            BGImage.SetValue (View.MarginProperty, new Thickness (0, -80, 0, 0));
            BGImage.SetValue (VisualElement.HeightRequestProperty, 130d);
            BGImage.SetValue (Grid.RowProperty, 0);
            BGImage.SetValue (View.VerticalOptionsProperty, LayoutOptions.Start);
            BGImage.SetValue (FFImageLoading.Forms.CachedImage.AspectProperty, Aspect.Fill);
            tituloPage.Children.Add (BGImage);
            navegacion.SetValue (MainLabelNavigation.LabelTextProperty, (string)new TranslateExtension { Text = "Comunicados" }.ProvideValue (null));
            navegacion.SetValue (MainLabelNavigation.IsVisibleMenuProperty, false);
            navegacion.SetValue (Grid.RowProperty, 0);
            navegacion.SetValue (View.VerticalOptionsProperty, LayoutOptions.Start);
            tituloPage.Children.Add (navegacion);
            titulo.Children.Add (tituloPage);

            // Shares row 1 and both columns with the list. Because the list is added after it, the
            // list is drawn on top within that cell.
            emptyLayout.SetValue (Grid.RowProperty, 1);
            emptyLayout.SetValue (Grid.ColumnProperty, 0);
            emptyLayout.SetValue (Grid.ColumnSpanProperty, 2);
            emptyLayout.SetValue (View.MarginProperty, new Thickness (0, 10, 0, 0));
            emptyLayout.SetValue (View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            emptyLayout.SetValue (View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            // Visibility follows SinComunicados. The list keeps its own visibility, and its
            // transparent background lets this message show through when it has no rows.
            emptyLayout.SetBinding (VisualElement.IsVisibleProperty, new Binding ("SinComunicados"));
            emptyLbl.Text = (string)new TranslateExtension { Text = "NoHanRecibidoComunicados" }.ProvideValue (null);
            emptyLbl.SetValue (Label.FontAttributesProperty, new FontAttributesConverter ().ConvertFromInvariantString ("Bold"));
            emptyLbl.SetValue (Label.VerticalTextAlignmentProperty, new TextAlignmentConverter ().ConvertFromInvariantString ("Center"));
            emptyLayout.Children.Add (emptyLbl);
            titulo.Children.Add (emptyLayout);

            comunicadosListView.SetValue (Grid.RowProperty, 1);
            comunicadosListView.SetValue (Grid.ColumnProperty, 0);
            comunicadosListView.SetValue (Grid.ColumnSpanProperty, 2);
            // Rows come from Comunicados on the binding context. Changes reach the list only
            // through property-change notifications or an observable collection.
            comunicadosListView.SetBinding (ItemsView<Cell>.ItemsSourceProperty, new Binding ("Comunicados"));
            comunicadosListView.SetValue (VisualElement.BackgroundColorProperty, Color.Transparent);
            comunicadosListView.SetValue (View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            comunicadosListView.SetValue (ListView.SeparatorVisibilityProperty, SeparatorVisibility.None);
            comunicadosListView.SetDynamicResource (ListView.SeparatorColorProperty, "TranslucidBlack");
            // Uneven rows let each cell take the height its content asks for, instead of one
            // shared row height.
            comunicadosListView.SetValue (ListView.HasUnevenRowsProperty, true);
            // Every row is built from the CGB template, whose factory is
            // CgbLoader.LoadDataTemplate.
            comunicadosListView.SetValue (ItemsView<Cell>.ItemTemplateProperty, comunicadosCGB);
            comunicadosListView.ItemTapped += ComunicadosContent.SampleListView_OnItemTapped;
            comunicadosListView.SetValue (ListView.IsPullToRefreshEnabledProperty, false);
            comunicadosListView.SetBinding (ListView.RefreshCommandProperty, new Binding ("BuscarCommand"));
            comunicadosListView.SetValue (ListView.IsRefreshingProperty, false);
            titulo.Children.Add (comunicadosListView);

            // Added last and spanning every row and column, the indicator is drawn above all other
            // children while IsLoading is true.
            ActivityLoading.SetValue (Grid.RowProperty, 0);
            ActivityLoading.SetValue (Grid.RowSpanProperty, 2);
            ActivityLoading.SetValue (Grid.ColumnProperty, 0);
            ActivityLoading.SetValue (Grid.ColumnSpanProperty, 2);
            ActivityLoading.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsLoading"));
            ActivityLoading.SetValue (View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            ActivityLoading.SetValue (View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            titulo.Children.Add (ActivityLoading);

            ComunicadosContent.SetValue (ContentPage.ContentProperty, titulo);
        }
    }
}
