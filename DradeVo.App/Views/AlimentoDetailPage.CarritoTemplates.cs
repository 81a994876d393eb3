/*
 * Builds the row templates for the cart items shown on the food detail page, plus a lookup for
 * shared resources. The cart template lays out an editable note, a quantity selector and a remove
 * action. Its controls bind to each item's properties and send changes and taps to handlers on
 * this page. The other template yields an empty, invisible row. FindStaticResource looks up
 * resources such as colours used when a row is built.
 */
namespace DradeVo.App.Views {
    using DradeVo.App.Helpers;
    using DradeVo.App.Views.Common;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class AlimentoDetailPage : global::Xamarin.Forms.ContentPage {

        /// <summary>
        /// Each row stacks three auto-height rows. The Entry binds to InstruccionesEspeciales, the
        /// selector to Cantidad, and the remove area's visibility to Activo.
        /// </summary>
        private DataTemplate CreateCarritoItemTemplate() {
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();

                var grid = new Grid() {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var notaEntry = new Entry();
                Grid.SetRow(notaEntry, 0);
                // The translation markup extension is invoked directly in code with no service
                // provider, and its result is cast to string for the placeholder.
                notaEntry.Placeholder = (string)((IMarkupExtension)new TranslateExtension() { Text = "AgregaNotaAlimento" }).ProvideValue(null);
                notaEntry.Margin = new Thickness(10d, 20d, 30d, 10d);
                // TwoWay, so text typed into the entry is written back to the bound item.
                notaEntry.SetBinding(Entry.TextProperty, "InstruccionesEspeciales", BindingMode.TwoWay);
                grid.Children.Add(notaEntry);

                var cantidadSelector = new NumberSelector() {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(cantidadSelector, 1);
                // A minimum of 1 keeps the selector from counting down below one.
                cantidadSelector.SetValue(NumberSelector.MinNumberProperty, (int?)1);
                // The key must exist in the page or application resources, since the looked-up
                // value is cast straight to Color.
                cantidadSelector.ButtonsColor = (Color)FindStaticResource("BorderTextColor");
                cantidadSelector.SetValue(NumberSelector.ButtonsIconsColorProperty, Color.White);
                cantidadSelector.NumberChanged += NumberSelector_OnNumberChanged;
                cantidadSelector.SetBinding(NumberSelector.NumberProperty, "Cantidad");
                grid.Children.Add(cantidadSelector);

                var removerLayout = new StackLayout() {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 40d
                };
                Grid.SetRow(removerLayout, 2);
                // The remove row appears only when the item's Activo is true.
                removerLayout.SetBinding(VisualElement.IsVisibleProperty, "Activo");

                var removerTap = new TapGestureRecognizer();
                // The gesture is on the 40-unit-high layout rather than the label, so a tap
                // anywhere in that row triggers it.
                removerTap.Tapped += TapGestureRecognizer_OnTapped;
                removerLayout.GestureRecognizers.Add(removerTap);

                var removerLabel = new Label() {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.DarkRed,
                    Text = (string)((IMarkupExtension)new TranslateExtension() { Text = "RemoverCarrito" }).ProvideValue(null),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 20d
                };
                removerLayout.Children.Add(removerLabel);
                grid.Children.Add(removerLayout);

                cell.View = grid;
                return cell;
            });
        }

        /// <summary>
        /// A zero-height, invisible grid, so items given this template take up no visible space in
        /// the list.
        /// </summary>
        private DataTemplate CreateOcultoItemTemplate() {
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();
                var grid = new Grid() {
                    HeightRequest = 0d,
                    IsVisible = false
                };
                cell.View = grid;
                return cell;
            });
        }

        /// <summary>
        /// Entries in this page's Resources are checked first and so override application-level
        /// entries with the same key. Returns null when neither dictionary has the key.
        /// </summary>
        private object FindStaticResource(string key) {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
