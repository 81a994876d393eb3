/*
 * Badge-like view made of a Label inside a flat Frame, where each bindable property forwards its
 * new value to one property of the inner label or frame. Text, text colour and font size go to the
 * label; background colour, corner radius and padding go to the frame. No callback reads any other
 * property, so the order in which they are set does not matter. Getters return the bindable value,
 * not the inner control's value.
 */
using Xamarin.Forms;

namespace DradeVo.App
{
    /// <summary>
    /// Text inside a rounded coloured box (badges, counters).
    /// </summary>
    public class RoundedLabel : ContentView
    {
        /// <summary>
        /// Each callback casts the bindable object back to RoundedLabel to reach its private
        /// controls; they exist by then because the constructor creates them.
        /// </summary>
        public static readonly BindableProperty RoundedLabelTextProperty = BindableProperty.Create(nameof(RoundedLabelText), typeof(string), typeof(RoundedLabel), string.Empty,
            propertyChanged: (b, o, n) => ((RoundedLabel)b)._label.Text = (string)n);
        public static readonly BindableProperty RoundedLabelTextColorProperty = BindableProperty.Create(nameof(RoundedLabelTextColor), typeof(Color), typeof(RoundedLabel), Color.Black,
            propertyChanged: (b, o, n) => ((RoundedLabel)b)._label.TextColor = (Color)n);
        public static readonly BindableProperty RoundedLabelBackgroundColorProperty = BindableProperty.Create(nameof(RoundedLabelBackgroundColor), typeof(Color), typeof(RoundedLabel), Color.Transparent,
            propertyChanged: (b, o, n) => ((RoundedLabel)b)._frame.BackgroundColor = (Color)n);
        /// <summary>
        /// Frame.CornerRadius is a float, so the double is narrowed, e.g. 5.0 becomes 5f.
        /// </summary>
        public static readonly BindableProperty RoundedLabelCornerRadiusProperty = BindableProperty.Create(nameof(RoundedLabelCornerRadius), typeof(double), typeof(RoundedLabel), 5d,
            propertyChanged: (b, o, n) => ((RoundedLabel)b)._frame.CornerRadius = (float)(double)n);
        public static readonly BindableProperty RoundedLabelFontSizeProperty = BindableProperty.Create(nameof(RoundedLabelFontSize), typeof(double), typeof(RoundedLabel), 14d,
            propertyChanged: (b, o, n) => ((RoundedLabel)b)._label.FontSize = (double)n);
        public static readonly BindableProperty RoundedLabelPaddingProperty = BindableProperty.Create(nameof(RoundedLabelPadding), typeof(Thickness), typeof(RoundedLabel), new Thickness(5),
            propertyChanged: (b, o, n) => ((RoundedLabel)b)._frame.Padding = (Thickness)n);

        /// <summary>
        /// Created once in the constructor and never replaced; the frame is the view's only content
        /// and the label is the frame's only content.
        /// </summary>
        readonly Frame _frame;
        readonly Label _label;

        public string RoundedLabelText { get { return (string)GetValue(RoundedLabelTextProperty); } set { SetValue(RoundedLabelTextProperty, value); } }
        public Color RoundedLabelTextColor { get { return (Color)GetValue(RoundedLabelTextColorProperty); } set { SetValue(RoundedLabelTextColorProperty, value); } }
        public Color RoundedLabelBackgroundColor { get { return (Color)GetValue(RoundedLabelBackgroundColorProperty); } set { SetValue(RoundedLabelBackgroundColorProperty, value); } }
        public double RoundedLabelCornerRadius { get { return (double)GetValue(RoundedLabelCornerRadiusProperty); } set { SetValue(RoundedLabelCornerRadiusProperty, value); } }
        public double RoundedLabelFontSize { get { return (double)GetValue(RoundedLabelFontSizeProperty); } set { SetValue(RoundedLabelFontSizeProperty, value); } }
        public Thickness RoundedLabelPadding { get { return (Thickness)GetValue(RoundedLabelPaddingProperty); } set { SetValue(RoundedLabelPaddingProperty, value); } }

        public RoundedLabel()
        {
            // These starting values repeat the bindable defaults (font size 14, and for the frame
            // radius 5, padding 5, transparent background), because change callbacks do not run
            // for default values and would otherwise leave the controls with their own defaults.
            _label = new Label
            {
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // HasShadow is turned off so only the background colour and rounded corners mark the
            // badge.
            _frame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Padding = new Thickness(5),
                BackgroundColor = Color.Transparent,
                Content = _label
            };
            Content = _frame;
        }
    }
}
