/*
 * Label whose bindable IsUnderlined flag sets TextDecorations to Underline or None on each change.
 */
using Xamarin.Forms;

namespace DradeVo.App.Views.Shared
{
    /// <summary>
    /// Label that can be drawn underlined.
    /// </summary>
    public class Subrayado : Label
    {
        /// <summary>
        /// Runs only when the value changes, so keeping the default false leaves TextDecorations
        /// untouched.
        /// </summary>
        public static readonly BindableProperty IsUnderlinedProperty = BindableProperty.Create(nameof(IsUnderlined), typeof(bool), typeof(Subrayado), false,
            propertyChanged: (b, o, n) => ((Subrayado)b).TextDecorations = (bool)n ? TextDecorations.Underline : TextDecorations.None);

        public bool IsUnderlined
        {
            get { return (bool)GetValue(IsUnderlinedProperty); }
            set { SetValue(IsUnderlinedProperty, value); }
        }
    }
}
