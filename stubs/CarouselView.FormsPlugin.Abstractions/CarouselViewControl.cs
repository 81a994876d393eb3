// Stand-in for CarouselView.FormsPlugin (assembly CarouselView.FormsPlugin.Abstractions, not served): built on
// the Xamarin.Forms CarouselView, which shows ItemsSource through ItemTemplate one item at a time;
// PositionSelected is raised when the shown item changes.
using System;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }

    public class CarouselViewControl : Xamarin.Forms.CarouselView
    {
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(CarouselViewOrientation), typeof(CarouselViewControl), CarouselViewOrientation.Horizontal,
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).ActualizarLayout());

        public static readonly BindableProperty InterPageSpacingProperty =
            BindableProperty.Create(nameof(InterPageSpacing), typeof(int), typeof(CarouselViewControl), 0,
                propertyChanged: (b, o, n) => ((CarouselViewControl)b).ActualizarLayout());

        /// <summary>
        /// This stub only stores the flag and draws no position dots, unlike the plugin, which
        /// shows page indicator dots when it is true.
        /// </summary>
        public static readonly BindableProperty ShowIndicatorsProperty =
            BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(CarouselViewControl), false);

        public event EventHandler<SelectedPositionChangedEventArgs> PositionSelected;

        public CarouselViewControl()
        {
            PositionChanged += (s, e) => PositionSelected?.Invoke(this, new SelectedPositionChangedEventArgs(e.CurrentPosition));
        }

        // The layout the Xamarin.Forms CarouselView shares between instances is replaced, never changed.
        void ActualizarLayout() =>
            ItemsLayout = new LinearItemsLayout(Orientation == CarouselViewOrientation.Vertical ? ItemsLayoutOrientation.Vertical : ItemsLayoutOrientation.Horizontal)
            {
                ItemSpacing = InterPageSpacing,
                SnapPointsType = SnapPointsType.MandatorySingle,
                SnapPointsAlignment = SnapPointsAlignment.Center
            };

        public CarouselViewOrientation Orientation
        {
            get => (CarouselViewOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public int InterPageSpacing
        {
            get => (int)GetValue(InterPageSpacingProperty);
            set => SetValue(InterPageSpacingProperty, value);
        }

        public bool ShowIndicators
        {
            get => (bool)GetValue(ShowIndicatorsProperty);
            set => SetValue(ShowIndicatorsProperty, value);
        }
    }
}
