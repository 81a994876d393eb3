/*
 * Shows BadgeText in a label inside a frame. Each bindable property's change callback copies the
 * new value straight to the label or the frame, and these callbacks are the only way the inner
 * controls are updated.
 */
using Xamarin.Forms;

namespace DradeVo.App.Views.Common
{
    /// <summary>
    /// Small round marker with a short text.
    /// </summary>
    public class Badge : ContentView
    {
        /// <summary>
        /// The colour defaults equal the values the constructor gives the label and frame. A
        /// callback runs only when a value changes, so a default that was never changed would
        /// otherwise never reach the controls.
        /// </summary>
        public static readonly BindableProperty BadgeTextProperty = BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(Badge), string.Empty,
            propertyChanged: (b, o, n) => ((Badge)b)._label.Text = (string)n);
        public static readonly BindableProperty BadgeTextColorProperty = BindableProperty.Create(nameof(BadgeTextColor), typeof(Color), typeof(Badge), Color.White,
            propertyChanged: (b, o, n) => ((Badge)b)._label.TextColor = (Color)n);
        public static readonly BindableProperty BadgeBackgroundColorProperty = BindableProperty.Create(nameof(BadgeBackgroundColor), typeof(Color), typeof(Badge), Color.Red,
            propertyChanged: (b, o, n) => ((Badge)b)._frame.BackgroundColor = (Color)n);

        readonly Frame _frame;
        readonly Label _label;

        public string BadgeText { get { return (string)GetValue(BadgeTextProperty); } set { SetValue(BadgeTextProperty, value); } }
        public Color BadgeTextColor { get { return (Color)GetValue(BadgeTextColorProperty); } set { SetValue(BadgeTextColorProperty, value); } }
        public Color BadgeBackgroundColor { get { return (Color)GetValue(BadgeBackgroundColorProperty); } set { SetValue(BadgeBackgroundColorProperty, value); } }

        public Badge()
        {
            _label = new Label
            {
                FontSize = 10,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // CornerRadius 9 on an 18-high frame rounds the ends fully. Because only a minimum
            // width is set, longer text widens the frame into a pill.
            _frame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(2),
                CornerRadius = 9,
                MinimumWidthRequest = 18,
                HeightRequest = 18,
                BackgroundColor = Color.Red,
                Content = _label
            };
            Content = _frame;
        }
    }
}
