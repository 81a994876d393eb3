/*
 * Builds the ViewCell for one list item in code: a bold title bound to Titulo, a smaller line
 * bound to CantidadString, and a Necesario badge shown only when Obligatorio is true. All bindings
 * resolve against the cell's BindingContext, so each item is expected to expose those three
 * properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using DradeVo.App.Helpers;

namespace DradeVo.App.Views
{
    public partial class AlimentoDetailPage : ContentPage
    {
		static ViewCell CreateAlimentoCell()
		{
			var grid = new Grid
			{
				HeightRequest = 55,
				BackgroundColor = Color.Gainsboro
			};
			// Two auto-height rows, with a star column beside an auto column, let the title take
			// the remaining width while the badge keeps its own size.
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var titulo = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 15,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(10, 5, 5, 0)
			};
			titulo.SetBinding(Label.TextProperty, "Titulo");
			Grid.SetColumn(titulo, 0);
			Grid.SetRow(titulo, 0);
			grid.Children.Add(titulo);

			var necesario = new RoundedLabel
			{
				Margin = new Thickness(5, 2, 5, 0),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			// These bindable properties are set through SetValue, and the badge text is the fixed
			// literal Necesario rather than a translated resource.
			necesario.SetValue(RoundedLabel.RoundedLabelFontSizeProperty, 14d);
			necesario.SetValue(RoundedLabel.RoundedLabelTextProperty, "Necesario");
			necesario.SetValue(RoundedLabel.RoundedLabelBackgroundColorProperty, Color.CadetBlue);
			necesario.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(5));
			necesario.SetValue(RoundedLabel.RoundedLabelCornerRadiusProperty, 0d);
			necesario.SetBinding(VisualElement.IsVisibleProperty, "Obligatorio");
			Grid.SetColumn(necesario, 1);
			Grid.SetRow(necesario, 0);
			// Spanning both rows centers the badge vertically against the title and the quantity
			// together.
			Grid.SetRowSpan(necesario, 2);
			grid.Children.Add(necesario);

			var cantidad = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Start,
				Margin = new Thickness(10, 2, 10, 5),
				FontSize = 12
			};
			cantidad.SetBinding(Label.TextProperty, "CantidadString");
			// A dynamic resource is used, so the quantity color follows BaseTextColor if that
			// resource is replaced at run time.
			cantidad.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
			Grid.SetRow(cantidad, 1);
			Grid.SetColumn(cantidad, 0);
			Grid.SetColumnSpan(cantidad, 2);
			grid.Children.Add(cantidad);

			return new ViewCell { View = grid };
		}
    }
}
