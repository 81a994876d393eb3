/*
 * Builds in code the row for each notification in the list. It is a shadowed card holding an
 * 80-wide image column next to three text rows for the title, date and description. All content
 * comes from bindings on the row's item. Text and background colours come from dynamic resources,
 * so a theme change restyles rows that already exist. A context-menu item passes the item's
 * IdNotificacion to MenuItem_OnClicked.
 */
using System;

using Xamarin.Forms;
using System.Linq.Expressions;
using DradeVo.App.Views.Shared;
using System.Net.Http;
using DradeVo.App.Helpers;
using FFImageLoading.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
	public partial class ComunicadosPage : ContentPage
	{
        ViewCell LoadComunicadoCell()
        {
            var cell = new ViewCell();

            var eliminarItem = new MenuItem();
            eliminarItem.SetBinding(MenuItem.CommandParameterProperty, "IdNotificacion");
            eliminarItem.Clicked += MenuItem_OnClicked;
            // The text is translated once, when the cell is created, with null as the service
            // provider, so it does not follow later language changes.
            eliminarItem.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Eliminar" }).ProvideValue(null);
            // Marks the item as a delete action, which the platform shows in its destructive
            // style.
            eliminarItem.IsDestructive = true;
            cell.ContextActions.Add(eliminarItem);

            var card = new PancakeView
            {
                CornerRadius = new CornerRadius(5),
                HasShadow = true,
                Margin = new Thickness(10, 5, 10, 5)
            };

            var grid = new Grid
            {
                ColumnSpacing = 20,
                RowSpacing = 5,
                HeightRequest = 90
            };
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "BasePageColor");
            // Three equal star rows share the 90-unit height: (90 − 2 × 5 spacing) / 3 ≈ 26.7
            // each.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // The colour box shares the image's cell and spans all three rows. It is added first,
            // so it is drawn behind the image, and the image's 0.8 opacity lets the bound
            // BackgroundColor show through faintly.
            var fondo = new BoxView();
            Grid.SetRow(fondo, 0);
            Grid.SetRowSpan(fondo, 3);
            Grid.SetColumn(fondo, 0);
            fondo.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
            grid.Children.Add(fondo);

            var imagen = new CachedImage
            {
                FadeAnimationEnabled = true,
                Aspect = Aspect.AspectFill,
                BackgroundColor = Color.FromRgb(96, 96, 96),
                Opacity = 0.8
            };
            Grid.SetRow(imagen, 0);
            Grid.SetRowSpan(imagen, 3);
            Grid.SetColumn(imagen, 0);
            imagen.SetBinding(CachedImage.SourceProperty, "Imagen");
            grid.Children.Add(imagen);

            // One line with tail truncation keeps a long title on a single line that ends in an
            // ellipsis.
            var titulo = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                VerticalTextAlignment = TextAlignment.End
            };
            Grid.SetRow(titulo, 0);
            Grid.SetColumn(titulo, 1);
            titulo.SetBinding(Label.TextProperty, "Titulo");
            titulo.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
            grid.Children.Add(titulo);

            var fecha = new Label
            {
                FontSize = 14,
                LineBreakMode = LineBreakMode.WordWrap,
                FontAttributes = FontAttributes.Italic,
                Opacity = 0.5
            };
            Grid.SetRow(fecha, 1);
            Grid.SetColumn(fecha, 1);
            fecha.SetBinding(Label.TextProperty, "FechaString");
            fecha.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
            grid.Children.Add(fecha);

            // The description shares the bottom third of the card and is cut off at the end rather
            // than wrapped.
            var descripcion = new Label
            {
                FontSize = 12,
                Opacity = 0.8,
                VerticalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(descripcion, 2);
            Grid.SetColumn(descripcion, 1);
            descripcion.SetBinding(Label.TextProperty, "Descripcion");
            descripcion.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
            grid.Children.Add(descripcion);

            card.Content = grid;
            cell.View = card;
            return cell;
        }

    }
}
