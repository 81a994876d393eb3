/*
 * Button whose icon is a font glyph image rebuilt whenever the glyph text, the text colour or the
 * font size changes, so the icon follows the button's text styling. A separate double
 * corner-radius bindable property is truncated onto the button's integer CornerRadius.
 */
using Xamarin.Forms;

namespace DradeVo.App
{
    /// <summary>
    /// Button with rounded corners and an optional icon-font glyph shown beside its text.
    /// </summary>
    public class RoundedButton : Button
    {
        /// <summary>
        /// Each new IconText value rebuilds the icon at once; a null or empty value removes it.
        /// </summary>
        public static readonly BindableProperty IconTextProperty = BindableProperty.Create(nameof(IconText), typeof(string), typeof(RoundedButton), null,
            propertyChanged: (bindable, oldValue, newValue) => ((RoundedButton)bindable).UpdateIcon());

        /// <summary>
        /// The double is truncated toward zero on the way to CornerRadius, e.g. 7.9 becomes 7.
        /// </summary>
        public static readonly BindableProperty RoundedButtonCornerRadiusProperty = BindableProperty.Create(nameof(RoundedButtonCornerRadius), typeof(double), typeof(RoundedButton), 5d,
            propertyChanged: (bindable, oldValue, newValue) => ((RoundedButton)bindable).CornerRadius = (int)(double)newValue);

        public string IconText
        {
            get { return (string)GetValue(IconTextProperty); }
            set { SetValue(IconTextProperty, value); }
        }

        public double RoundedButtonCornerRadius
        {
            get { return (double)GetValue(RoundedButtonCornerRadiusProperty); }
            set { SetValue(RoundedButtonCornerRadiusProperty, value); }
        }

        public RoundedButton()
        {
            // Matches the bindable default of 5, because a property's change callback does not run
            // for its default value, so the callback above never sets it.
            CornerRadius = 5;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The glyph image copies TextColor and FontSize when it is built, so it must be
            // rebuilt when either of them changes.
            if (propertyName == TextColorProperty.PropertyName || propertyName == FontSizeProperty.PropertyName)
                UpdateIcon();
        }

        void UpdateIcon()
        {
            // A new FontImageSource is created each time rather than editing the old one, with the
            // current colour and size taken at this moment.
            ImageSource = string.IsNullOrEmpty(IconText)
                ? null
                : new FontImageSource { Glyph = IconText, FontFamily = FontAwesomeIcon.Typeface, Color = TextColor, Size = FontSize };
        }
    }
}
