/*
 * A tappable rounded row holds two labels side by side, with the first text at the start and the
 * second pushed to the far end. Each bindable property has a callback that copies its new value
 * into the inner labels. TextColor and FontSize are mirrored onto both labels at once. A tap
 * raises Clicked only while the control is enabled.
 */
using System;
using Xamarin.Forms;

namespace DradeVo.App.Controls
{
    /// <summary>
    /// Rounded button with two texts: Text at the start and SecondText (e.g. a price) at the end.
    /// </summary>
    public class RoundedTwoLabelButton : ContentView
    {
        /// <summary>
        /// The callback fires only when the value changes. The label's initial state therefore
        /// comes from the constructor, not from this default.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RoundedTwoLabelButton), string.Empty,
            propertyChanged: (b, o, n) => ((RoundedTwoLabelButton)b)._text.Text = (string)n);
        public static readonly BindableProperty SecondTextProperty = BindableProperty.Create(nameof(SecondText), typeof(string), typeof(RoundedTwoLabelButton), string.Empty,
            propertyChanged: (b, o, n) => ((RoundedTwoLabelButton)b)._secondText.Text = (string)n);
        /// <summary>
        /// One colour drives both labels, so they cannot differ. The constructor's White matches
        /// this default, because setting the default would not fire the callback.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RoundedTwoLabelButton), Color.White,
            propertyChanged: (b, o, n) =>
            {
                var button = (RoundedTwoLabelButton)b;
                button._text.TextColor = (Color)n;
                button._secondText.TextColor = (Color)n;
            });
        /// <summary>
        /// The default of 14 matches the font size set on both labels in the constructor. Keep the
        /// two in step if either one changes.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(RoundedTwoLabelButton), 14d,
            propertyChanged: (b, o, n) =>
            {
                var button = (RoundedTwoLabelButton)b;
                button._text.FontSize = (double)n;
                button._secondText.FontSize = (double)n;
            });

        public event EventHandler Clicked;

        readonly Label _text;
        readonly Label _secondText;

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public string SecondText { get { return (string)GetValue(SecondTextProperty); } set { SetValue(SecondTextProperty, value); } }
        public Color TextColor { get { return (Color)GetValue(TextColorProperty); } set { SetValue(TextColorProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }

        public RoundedTwoLabelButton()
        {
            Padding = new Thickness(15, 10);
            // StartAndExpand takes up the free width, which pushes the second label to the right
            // edge.
            _text = new Label { TextColor = Color.White, FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
            _secondText = new Label { TextColor = Color.White, FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.End };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { _text, _secondText }
            };
            // Unlike CheckControl, the sender here is the button itself, not its BindingContext.
            GestureRecognizers.Add(new TapGestureRecognizer(view =>
            {
                // Checking IsEnabled means a disabled button swallows taps without raising the
                // event.
                if (IsEnabled)
                    Clicked?.Invoke(this, EventArgs.Empty);
            }));
        }
    }
}
