// Stand-in for Xamarin.FFImageLoading.Forms (assembly FFImageLoading.Forms, not served): the cached image view
// is a Xamarin.Forms Image here; Xamarin.Forms loads and caches the source itself.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty FadeAnimationEnabledProperty =
            BindableProperty.Create(nameof(FadeAnimationEnabled), typeof(bool), typeof(CachedImage), true);

        /// <summary>Whether the image fades in once loaded.</summary>
        public bool FadeAnimationEnabled
        {
            get => (bool)GetValue(FadeAnimationEnabledProperty);
            set => SetValue(FadeAnimationEnabledProperty, value);
        }
    }

    /// <summary>Turns a file name or URL into an image source, as the Xamarin.Forms converter does.</summary>
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) =>
            new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString(value);
    }
}
