/*
 * Creates a DataTemplate for one list item: a 200-unit image row bound to Foto, above a stacked
 * name and description bound to Nombre and Descripcion. The factory lambda runs once for every
 * cell the list creates, so each cell gets its own grid and controls and binds to its own item.
 */
using DradeVo.App.Helpers;
using DradeVo.App.Views.Common;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    public partial class AlimentoDetailPage : ContentPage
    {
        private DataTemplate CreateAlimentoTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Fill
                };
                // The first row is fixed at 200 units whatever the image height, and the second
                // row grows to fit the text.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(200) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // OnIdiom picks the requested height by device type: 200 on phones and 300 on
                // tablets.
                var imageGrid = new Grid
                {
                    Padding = new Thickness(0),
                    HeightRequest = new OnIdiom<double> { Phone = 200, Tablet = 300 }
                };
                Grid.SetRow(imageGrid, 0);

                // AspectFill scales the image to cover its area and crops the excess. The -50 top
                // margin moves it up by 50 units, and 0.9 opacity over the black background
                // darkens it slightly.
                var img = new CachedImage
                {
                    StyleId = "img",
                    Aspect = Aspect.AspectFill,
                    BackgroundColor = Color.Black,
                    Margin = new Thickness(0, -50, 0, 0),
                    Opacity = 0.9,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                img.SetBinding(CachedImage.SourceProperty, "Foto");
                imageGrid.Children.Add(img);
                grid.Children.Add(imageGrid);

                var textStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(10, 10, 10, 10)
                };
                Grid.SetRow(textStack, 1);

                var nameLabel = new Label
                {
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                nameLabel.SetBinding(Label.TextProperty, "Nombre");
                // Both labels take their color from the BaseTextColor dynamic resource, so a theme
                // change reaches cells that already exist.
                nameLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
                textStack.Children.Add(nameLabel);

                var descriptionLabel = new Label
                {
                    FontSize = 15,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Opacity = 0.9,
                    Margin = new Thickness(5, 5, 0, 0)
                };
                descriptionLabel.SetBinding(Label.TextProperty, "Descripcion");
                descriptionLabel.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
                textStack.Children.Add(descriptionLabel);

                grid.Children.Add(textStack);

                // The grid is wrapped in a ViewCell because a ListView DataTemplate must produce a
                // Cell.
                return new ViewCell { View = grid };
            });
        }
    }
}
