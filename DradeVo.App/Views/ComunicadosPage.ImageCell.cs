/*
 * Builds in code a large notification row. A 200-high image fills the card, and a bottom-aligned
 * stack with the title, date and description sits over it in the same grid cell. Its delete menu
 * item works like the other cell's, passing IdNotificacion to MenuItem_OnClicked. The text uses
 * the OverImageTextColor resource because it is drawn on top of the picture.
 */
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Views.Common;
using DradeVo.App.Views.Shared;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace DradeVo.App.Views {
    public partial class ComunicadosPage : ContentPage {
        private ViewCell CreateComunicadoCell() {
            var cell = new ViewCell();

            var deleteItem = new MenuItem();
            deleteItem.SetBinding(MenuItem.CommandParameterProperty, "IdNotificacion");
            deleteItem.Clicked += MenuItem_OnClicked;
            deleteItem.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Eliminar" }).ProvideValue(null);
            deleteItem.IsDestructive = true;
            cell.ContextActions.Add(deleteItem);

            var card = new PancakeView {
                CornerRadius = 5,
                HasShadow = true,
                Margin = new Thickness(10, 10, 10, 10)
            };

            var grid = new Grid {
                ColumnSpacing = 10,
                RowSpacing = 20,
                HeightRequest = 200,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The image and the text stack share this single row; the stack is added later, so it
            // is drawn on top.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var image = new CachedImage {
                FadeAnimationEnabled = false,
                Aspect = Aspect.AspectFill,
                HeightRequest = 200
            };
            Grid.SetRow(image, 0);
            // The page's own resources are checked first, then the application's. The key must
            // resolve to a Color in one of them, because the cast that follows unboxes it.
            object borderColor;
            if (!Resources.TryGetValue("BorderTextColor", out borderColor))
                Application.Current.Resources.TryGetValue("BorderTextColor", out borderColor);
            image.BackgroundColor = (Color)borderColor;
            image.SetBinding(CachedImage.SourceProperty, "Imagen");
            grid.Children.Add(image);

            // EndAndExpand pushes the text to the bottom of the image, and the 20-unit bottom
            // margin keeps it clear of the card edge.
            var textStack = new StackLayout {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10, 5, 5, 20)
            };
            Grid.SetRow(textStack, 0);

            var titleLabel = new Label {
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                VerticalOptions = LayoutOptions.Start
            };
            titleLabel.SetBinding(Label.TextProperty, "Titulo");
            // OverImageTextColor is a dynamic resource, so the text colour follows theme changes
            // while it sits on the picture.
            titleLabel.SetDynamicResource(Label.TextColorProperty, "OverImageTextColor");
            textStack.Children.Add(titleLabel);

            var dateLabel = new Label {
                FontSize = 14,
                LineBreakMode = LineBreakMode.WordWrap
            };
            dateLabel.SetBinding(Label.TextProperty, "FechaString");
            dateLabel.SetDynamicResource(Label.TextColorProperty, "OverImageTextColor");
            // Italic text at half opacity sets the date apart from the title and the description.
            dateLabel.FontAttributes = FontAttributes.Italic;
            dateLabel.Opacity = 0.5;
            dateLabel.VerticalTextAlignment = TextAlignment.Start;
            textStack.Children.Add(dateLabel);

            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(Label.TextProperty, "Descripcion");
            descriptionLabel.FontSize = 12;
            descriptionLabel.SetDynamicResource(Label.TextColorProperty, "OverImageTextColor");
            descriptionLabel.VerticalOptions = LayoutOptions.End;
            descriptionLabel.LineBreakMode = LineBreakMode.TailTruncation;
            textStack.Children.Add(descriptionLabel);

            grid.Children.Add(textStack);
            card.Content = grid;
            cell.View = card;
            return cell;
        }
    }
}
