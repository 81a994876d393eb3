using Xamarin.Forms;

namespace DradeVo.App
{
    /// <summary>
    /// Loading overlay: a translucent cover with a running indicator, shown while IsVisible is true.
    /// </summary>
    public class CustomActivityIndicator : ContentView
    {
        public CustomActivityIndicator()
        {
            IsVisible = false;
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.3);
            Content = new ActivityIndicator
            {
                IsRunning = true,
                Color = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
