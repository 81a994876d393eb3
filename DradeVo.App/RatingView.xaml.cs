/*
 * A five-star rating control using a 0–10 scale, where each star is worth 2 points and an odd
 * value shows a half star. Tapping a star writes an even Rating, unless ReadOnly is set.
 * OnPropertyChanged then redraws the glyphs whenever Rating changes, and resizes every star
 * whenever Size changes, so all display updates flow through that single override.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App
{
    public partial class RatingView : ContentView
    {
        /// <summary>
        /// Rating is TwoWay, so a tapped value is pushed back to the bound source.
        /// </summary>
        public static BindableProperty RatingProperty = BindableProperty.Create("Rating", typeof(int), typeof(RatingView), default(int), BindingMode.TwoWay);
        public static BindableProperty ReadOnlyProperty = BindableProperty.Create("ReadOnly", typeof(bool), typeof(RatingView), default(bool), BindingMode.OneWay);
        /// <summary>
        /// The default of 12 is not applied to the stars. OnPropertyChanged sees "Size" only when
        /// the value changes, so until then the XAML font sizes stay in effect.
        /// </summary>
        public static BindableProperty SizeProperty = BindableProperty.Create("Size", typeof(int), typeof(RatingView), 12, BindingMode.OneWay);
        
        public int Rating {
            get { return (int)GetValue(RatingProperty); }
            set { SetValue(RatingProperty, (int)value); }
        }
        public bool ReadOnly {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, (bool)value); }
        }
        public int Size
        {
            get { return (int)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, (int)value); }
        }

        public RatingView()
        {
            InitializeComponent();

            // Tapping star n sets Rating to 2×n. For example, the third star gives 6. Taps
            // therefore never produce 0 or an odd value; only binding or code can set those.
            var first = new TapGestureRecognizer();
            first.Tapped += (s, e) =>
            {
                // ReadOnly is read on the UI thread when the queued action runs, not at tap time.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // When ReadOnly is true the tap is ignored and Rating is untouched.
                    if (!ReadOnly)
                        Rating=2;
                });
            };
            StarOne.GestureRecognizers.Add(first);

            var second = new TapGestureRecognizer();
            second.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!ReadOnly)
                        Rating=4;
                });
            };
            StarTwo.GestureRecognizers.Add(second);


            var third = new TapGestureRecognizer();
            third.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!ReadOnly)
                        Rating=6;
                });
            };
            StarThree.GestureRecognizers.Add(third);


            var four = new TapGestureRecognizer();
            four.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!ReadOnly)
                        Rating=8;
                });
            };
            StarFour.GestureRecognizers.Add(four);

            var five = new TapGestureRecognizer();
            five.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!ReadOnly)
                        Rating=10;
                });
            };
            StarFive.GestureRecognizers.Add(five);
        }

        /// <summary>
        /// Calling the base first keeps normal property-changed notification, including bindings,
        /// before the stars are redrawn.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // The property is matched by its registered name string, so renaming a registration
            // without updating these literals would stop the redraw.
            if (propertyName == "Size")
            {
                StarOne.FontSize = Size;
                StarTwo.FontSize = Size;
                StarThree.FontSize = Size;
                StarFour.FontSize = Size;
                StarFive.FontSize = Size;
            }
            // A default Rating of 0 never reaches this branch on construction, so the initial
            // glyphs come from the XAML.
            if (propertyName == "Rating")
            {
                // These icon strings are the glyph texts assigned to each star label.
                var empty = Icon.FAStarO;
                var half = Icon.FAStarHalfO;
                var star = Icon.FAStar;
                // Rating / 2 stars are full, and an odd remainder makes the next star half. For
                // example, 7 gives three full stars, the fourth half and the fifth empty.
                switch (Rating)
                {
                    case 0:
                        StarOne.Text = empty;
                        StarTwo.Text = empty;
                        StarThree.Text = empty;
                        StarFour.Text = empty;
                        StarFive.Text = empty;
                        break;
                    case 1:
                        StarOne.Text = half;
                        StarTwo.Text = empty;
                        StarThree.Text = empty;
                        StarFour.Text = empty;
                        StarFive.Text = empty;
                        break;
                    case 2:
                        StarOne.Text = star;
                        StarTwo.Text = empty;
                        StarThree.Text = empty;
                        StarFour.Text = empty;
                        StarFive.Text = empty;
                        break;
                    case 3:
                        StarOne.Text = star;
                        StarTwo.Text = half;
                        StarThree.Text = empty;
                        StarFour.Text = empty;
                        StarFive.Text = empty;
                        break;
                    case 4:
                        StarOne.Text = star;
                        StarTwo.Text = star;
                        StarThree.Text = empty;
                        StarFour.Text = empty;
                        StarFive.Text = empty;
                        break;
                    case 5:
                        StarOne.Text = star;
                        StarTwo.Text = star;
                        StarThree.Text = half;
                        StarFour.Text = empty;
                        StarFive.Text = empty;
                        break;
                    case 6:
                        StarOne.Text = star;
                        StarTwo.Text = star;
                        StarThree.Text = star;
                        StarFour.Text = empty;
                        StarFive.Text = empty;
                        break;
                    case 7:
                        StarOne.Text = star;
                        StarTwo.Text = star;
                        StarThree.Text = star;
                        StarFour.Text = half;
                        StarFive.Text = empty;
                        break;
                    case 8:
                        StarOne.Text = star;
                        StarTwo.Text = star;
                        StarThree.Text = star;
                        StarFour.Text = star;
                        StarFive.Text = empty;
                        break;
                    case 9:
                        StarOne.Text = star;
                        StarTwo.Text = star;
                        StarThree.Text = star;
                        StarFour.Text = star;
                        StarFive.Text = half;
                        break;
                    case 10:
                        StarOne.Text = star;
                        StarTwo.Text = star;
                        StarThree.Text = star;
                        StarFour.Text = star;
                        StarFive.Text = star;
                        break;
                    // Any value below 0 or above 10 shows all five stars empty, the same as 0.
                    default:
                        StarOne.Text = empty;
                        StarTwo.Text = empty;
                        StarThree.Text = empty;
                        StarFour.Text = empty;
                        StarFive.Text = empty;
                        break;
                }
            }
        }
    }
}
