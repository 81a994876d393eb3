/*
 * Builds the cell for the ComunicadoSinImagen template. The cell has a destructive delete context
 * action and a rounded, shadowed card; its grid shows a stacked icon block on the left and the
 * title, date and a two-line description on the right. SinImagenLoader creates a new
 * ComunicadoItemTemplate and calls LoadDataTemplate for every cell the list needs, so each call
 * returns a fresh element tree that no other row shares.
 */
using DradeVo.App.Helpers;
using DradeVo.App.Views.Shared;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    public partial class ComunicadosPage : ContentPage
    {
        /// <summary>
        /// Holds only the page, which it needs both for resource lookup and to subscribe the page's
        /// menu handler.
        /// </summary>
        private sealed class ComunicadoItemTemplate
        {
            private readonly ComunicadosPage root;

            public ComunicadoItemTemplate(ComunicadosPage root)
            {
                this.root = root;
            }

            /// <summary>
            /// Looks in the page's own resources first, then in the application's if the page's are
            /// null or lack the key. A key found in neither makes the application indexer throw.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out object value))
                {
                    return value;
                }

                return Application.Current.Resources[key];
            }

            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var deleteItem = new MenuItem();
                // The parameter is bound per cell to the item's IdNotificacion, so the clicked
                // MenuItem carries the id of the row it belongs to.
                deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("IdNotificacion"));
                // Every built cell subscribes the page's MenuItem_OnClicked handler, which
                // receives this MenuItem as sender.
                deleteItem.Clicked += root.MenuItem_OnClicked;
                deleteItem.Text = (string)new TranslateExtension { Text = "Eliminar" }.ProvideValue(null);
                deleteItem.IsDestructive = true;
                cell.ContextActions.Add(deleteItem);

                var card = new Xamarin.Forms.PancakeView.PancakeView
                {
                    CornerRadius = 5,
                    HasShadow = true,
                    Margin = new Thickness(10, 5, 10, 5)
                };

                // The fixed 100 height plus the card's 5-unit top and bottom margins sets the
                // height the list gives this row under uneven rows.
                var grid = new Grid
                {
                    BackgroundColor = (Color)FindResource("BasePageColor"),
                    HeightRequest = 100,
                    ColumnSpacing = 20,
                    RowSpacing = 0
                };
                // The title and description rows share what the Auto date row leaves: if the date
                // takes 20 units, each star row gets 40 of the 100.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // A fixed 80-unit icon column and a star column for text, separated by the 20-unit
                // column spacing.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // The box, the faint circle and the FAThumbTack icon share one cell spanning all
                // three rows. Later children draw on top, so the tack sits over the circle, which
                // sits over the box.
                var iconBackground = new BoxView
                {
                    BackgroundColor = Color.FromHex("#606060")
                };
                Grid.SetRow(iconBackground, 0);
                Grid.SetRowSpan(iconBackground, 3);
                Grid.SetColumn(iconBackground, 0);
                grid.Children.Add(iconBackground);

                var circleIcon = new FontAwesomeIcon
                {
                    Text = DradeVo.App.Icon.FACircle,
                    FontSize = 55,
                    TextColor = new Color(0, 0, 0, 0.2),
                    Style = (Style)FindResource("FontIcon"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(circleIcon, 0);
                Grid.SetRowSpan(circleIcon, 3);
                Grid.SetColumn(circleIcon, 0);
                grid.Children.Add(circleIcon);

                var pinIcon = new FontAwesomeIcon
                {
                    Text = DradeVo.App.Icon.FAThumbTack,
                    FontSize = 27,
                    TextColor = Color.White,
                    Style = (Style)FindResource("FontIcon"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(pinIcon, 0);
                Grid.SetRowSpan(pinIcon, 3);
                Grid.SetColumn(pinIcon, 0);
                grid.Children.Add(pinIcon);

                // Keeps the title to one line, truncating it with an ellipsis at the end.
                var titleLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, new Binding("Titulo"));
                // Dynamic resources follow later changes to BaseTextColor, unlike the FindResource
                // values read once above.
                titleLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
                grid.Children.Add(titleLabel);

                var dateLabel = new Label
                {
                    FontAttributes = FontAttributes.Italic,
                    FontSize = 14,
                    Opacity = 0.5,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(dateLabel, 1);
                Grid.SetColumn(dateLabel, 1);
                dateLabel.SetBinding(Label.TextProperty, new Binding("FechaString"));
                dateLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
                grid.Children.Add(dateLabel);

                var descriptionLabel = new MultipleLineLabel
                {
                    FontSize = 12,
                    Opacity = 0.8,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(descriptionLabel, 2);
                Grid.SetColumn(descriptionLabel, 1);
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Descripcion"));
                descriptionLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
                // MaxLines here is MultipleLineLabel's own bindable property, set to two lines.
                descriptionLabel.SetValue(MultipleLineLabel.MaxLinesProperty, 2);
                grid.Children.Add(descriptionLabel);

                card.Content = grid;
                cell.View = card;

                return cell;
            }
        }
    }
}
