/*
 * Builds a three-column header in code, with the back arrow, the title and the options icon. The
 * bindable properties pass their values to the title and icon through change callbacks. The back
 * arrow finds the hosting page at tap time and pops it. The options icon only raises Clicked and
 * leaves the action to whoever subscribes.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace DradeVo.App.Views.Common
{
    /// <summary>
    /// Header bar of the pages that hide the navigation bar: a back arrow that leaves the page,
    /// the page title and an options icon that raises Clicked.
    /// </summary>
    public class MainLabelNavigation : ContentView
    {
        /// <summary>
        /// The callback runs only on a change, so while the empty default is kept the title label
        /// keeps its own initial text.
        /// </summary>
        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText), typeof(string), typeof(MainLabelNavigation), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((MainLabelNavigation)bindable)._title.Text = (string)newValue);

        public static readonly BindableProperty IsVisibleMenuProperty = BindableProperty.Create(nameof(IsVisibleMenu), typeof(bool), typeof(MainLabelNavigation), true,
            propertyChanged: (bindable, oldValue, newValue) => ((MainLabelNavigation)bindable)._menu.IsVisible = (bool)newValue);

        public static readonly BindableProperty IsVisibleTextProperty = BindableProperty.Create(nameof(IsVisibleText), typeof(bool), typeof(MainLabelNavigation), true,
            propertyChanged: (bindable, oldValue, newValue) => ((MainLabelNavigation)bindable)._title.IsVisible = (bool)newValue);

        /// <summary>
        /// Sets IsVisibleMenuProperty on any BindableObject passed in; it writes the same property
        /// as the IsVisibleMenu setter.
        /// </summary>
        [Obsolete("Set IsVisibleMenu instead.")]
        public static void SetIsVisibleMenu(BindableObject view, bool value)
        {
            view.SetValue(IsVisibleMenuProperty, value);
        }

        /// <summary>
        /// Raised only by a tap on the options icon, with EventArgs.Empty; with no subscriber the
        /// tap does nothing.
        /// </summary>
        public event EventHandler Clicked;

        readonly FontAwesomeIcon _back;
        readonly Label _title;
        readonly FontAwesomeIcon _menu;

        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public bool IsVisibleMenu
        {
            get { return (bool)GetValue(IsVisibleMenuProperty); }
            set { SetValue(IsVisibleMenuProperty, value); }
        }

        public bool IsVisibleText
        {
            get { return (bool)GetValue(IsVisibleTextProperty); }
            set { SetValue(IsVisibleTextProperty, value); }
        }

        public MainLabelNavigation()
        {
            HeightRequest = 44;

            _back = new FontAwesomeIcon(Icon.FAAngleLeft)
            {
                ClassId = "Back",
                FontSize = 30,
                TextColor = Color.White,
                WidthRequest = 44,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The page is looked up on every tap rather than stored, because the view can be
            // placed in a page after it is constructed. A page with another page below it on the
            // navigation stack is popped; otherwise a modal is closed. A root page with no modal
            // stays, and so does a view that is not in any page.
            _back.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                var page = FindPage();
                if (page == null)
                    return;
                if (page.Navigation.NavigationStack.Count > 1)
                    await page.Navigation.PopAsync();
                else if (page.Navigation.ModalStack.Count > 0)
                    await page.Navigation.PopModalAsync();
            }));

            _title = new Label
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            _menu = new FontAwesomeIcon(Icon.FAEllipsisH)
            {
                ClassId = "Menu",
                FontSize = 24,
                TextColor = Color.White,
                WidthRequest = 44,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            _menu.GestureRecognizers.Add(new TapGestureRecognizer(view => Clicked?.Invoke(this, EventArgs.Empty)));

            // The side columns have a fixed width of 44, so the title stays centred even when the
            // menu icon is hidden.
            var grid = new Grid
            {
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(44) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(44) }
                }
            };
            grid.Children.Add(_back, 0, 0);
            grid.Children.Add(_title, 1, 0);
            grid.Children.Add(_menu, 2, 0);
            Content = grid;
        }

        /// <summary>
        /// Follows the Parent links up to the nearest Page, and returns null while the view is not
        /// yet inside a page.
        /// </summary>
        Page FindPage()
        {
            Element element = Parent;
            while (element != null && !(element is Page))
                element = element.Parent;
            return element as Page;
        }
    }
}
