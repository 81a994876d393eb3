/*
 * Lets a bindable string drive the cached image's Source: each change, whether through binding or
 * direct assignment, clears Source and then sets it again, and a binding-context change repeats
 * that reset with the current string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App
{
    public partial class CustomCachedImage : FFImageLoading.Forms.CachedImage
    {
        public static BindableProperty CustomSourceProperty =
            BindableProperty.Create(nameof(CustomSource), typeof(string), typeof(CustomCachedImage), string.Empty, BindingMode.OneWay, null, (bindable, oldValue, newValue) => {
                var control = (CustomCachedImage)bindable;
                // Clearing first means the control always sees a change from null to the new
                // source, even when the string resembles the previous one.
                control.Source = null;
                control.Source = (string)newValue;
            });

        public CustomCachedImage()
        {
            InitializeComponent();
            Source = null;
        }

        public string CustomSource
        {
            get { return (string)GetValue(CustomSourceProperty); }
            set
            {
                SetValue(CustomSourceProperty, value);
                // SetValue has already run the callback above. This step resets Source and assigns
                // it only for a non-blank string, so "" or whitespace leaves the image empty.
                Source = null;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Source = value;
                }
            }
        }
        protected override void OnBindingContextChanged()
        {
            // Re-applies the current string after the context swap, clearing first as above.
            Source = null;
            Source = CustomSource;
            base.OnBindingContextChanged();
        }
    }
}
