/*
 * Creates the page and the data template for each answer: a white card grid with an icon and bold
 * title in row 0, an italic description in row 1, and image, video and document buttons in row 2.
 * Icon, text, colour and button visibility come from bindings on the answer item. Each button's
 * CommandParameter carries its URL, and its Clicked event goes to a page handler. Styles and
 * colours are looked up in the page resources, then the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Helpers;
using FFImageLoading.Forms;
using Plugin.Media.Abstractions;
using Plugin.Media;
using DradeVo.App.Services;
using Plugin.DownloadManager.Abstractions;
using Plugin.DownloadManager;
using DradeVo.App.Views.Common;

namespace DradeVo.App.Views
{
	public partial class ReactivosListPage : ContentPage
	{
		public ReactivosListPage ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Unlike the header template's lookup, a key missing from the page falls through to the
		/// application dictionary's indexer, which throws for an unknown key instead of returning
		/// null.
		/// </summary>
		private object FindResource (string key)
		{
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value;
			return Application.Current.Resources [key];
		}

		private DataTemplate ReactivoItemTemplate
		{
			get
			{
				// The factory runs for each cell the list creates, so every answer gets its own
				// views and its own handler subscriptions.
				return new DataTemplate (() =>
				{
					var grid = new Grid {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Style = (Style)FindResource ("CardViewStyle"),
						Margin = new Thickness (10, 10, 10, 10),
						BackgroundColor = Color.White,
						Padding = new Thickness (10),
						RowSpacing = 0,
						RowDefinitions = {
							new RowDefinition { Height = GridLength.Star },
							new RowDefinition { Height = GridLength.Star },
							new RowDefinition { Height = GridLength.Auto }
						}
					};

					var header = new StackLayout {
						Orientation = StackOrientation.Horizontal
					};
					Grid.SetRow (header, 0);

					var icon = new FontAwesomeIcon ();
					icon.SetBinding (Label.TextProperty, "IconSelected");
					icon.SetBinding (Label.TextColorProperty, "IconColor");
					// The literal is a double to match the type of FontSizeProperty.
					icon.SetValue (Label.FontSizeProperty, 18d);
					header.Children.Add (icon);

					var title = new Label {
						FontSize = 17,
						FontAttributes = FontAttributes.Bold,
						TextColor = (Color)FindResource ("BaseTextColor"),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand
					};
					title.SetBinding (Label.TextProperty, "ReactivoName");
					Grid.SetRow (title, 0);
					header.Children.Add (title);

					grid.Children.Add (header);

					var description = new Label {
						FontSize = 15,
						FontAttributes = FontAttributes.Italic,
						TextColor = (Color)FindResource ("BaseTextColor"),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						VerticalTextAlignment = TextAlignment.Center,
						Opacity = 0.8
					};
					description.SetBinding (Label.TextProperty, "Descripcion");
					Grid.SetRow (description, 1);
					grid.Children.Add (description);

					var buttons = new StackLayout {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
						Margin = new Thickness (0, 15, 0, 15),
						Orientation = StackOrientation.Horizontal
					};
					Grid.SetRow (buttons, 2);

					var imageStack = new StackLayout {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand
					};
					imageStack.SetBinding (VisualElement.IsVisibleProperty, "HasImagen");
					var imageButton = new Button { Text = "Imagen" };
					// The button is the sender of Clicked, so the handler can read the URL from
					// its CommandParameter.
					imageButton.SetBinding (Button.CommandParameterProperty, "UrlImagen");
					imageButton.Clicked += ButtonImageClicked;
					imageStack.Children.Add (imageButton);
					buttons.Children.Add (imageStack);

					var videoStack = new StackLayout {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand
					};
					videoStack.SetBinding (VisualElement.IsVisibleProperty, "HasVideo");
					var videoButton = new Button { Text = "Video" };
					videoButton.SetBinding (Button.CommandParameterProperty, "UrlVideo");
					videoButton.Clicked += ButtonMediaClickedAsync;
					videoStack.Children.Add (videoButton);
					buttons.Children.Add (videoStack);

					var documentStack = new StackLayout {
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand
					};
					documentStack.SetBinding (VisualElement.IsVisibleProperty, "HasDocumento");
					var documentButton = new Button { Text = "Documento" };
					documentButton.SetBinding (Button.CommandParameterProperty, "UrlDocumento");
					documentButton.Clicked += ButtonDocumentoClicked;
					documentStack.Children.Add (documentButton);
					buttons.Children.Add (documentStack);

					grid.Children.Add (buttons);

					// A ViewCell wraps the card, and the list's uneven rows let each card take the
					// height of its content.
					return new ViewCell { View = grid };
				});
			}
		}
	}
}
