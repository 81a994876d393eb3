/*
 * A Grid that acts as a button with a text label and a separate icon label. The tap gesture
 * animates, then runs the command and raises Clicked. Each bindable property's changed callback
 * forwards into its CLR setter, which stores the value and copies it onto the matching XAML
 * element: text and icon glyph, their font sizes, and the control's own HeightRequest.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App
{
    public partial class GradientButtonSec : Grid
    {
        public event EventHandler Clicked;
        public static readonly BindableProperty CommandProperty = BindableProperty.Create<GradientButtonSec, ICommand>(p => p.Command, null, BindingMode.OneWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create<GradientButtonSec, object>(p => p.CommandParameter, null, BindingMode.OneWay);
        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }
        /// <summary>
        /// Unlike the other properties here, Text is registered TwoWay, so a bound source can
        /// receive values written to it.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(GradientButtonSec), string.Empty, BindingMode.TwoWay, null, (bindable, oldValue, newValue) => { (((GradientButtonSec)bindable) as GradientButtonSec).Text = (string)newValue; });
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, (string)value);
                TextLabel.Text = value;
                // Visibility is only turned on, never off. After non-blank text is shown once,
                // blank text leaves the label visible but empty.
                if (!string.IsNullOrWhiteSpace(value))
                    TextLabel.IsVisible = true;
            }
        }
        /// <summary>
        /// The icon glyph goes to the FaIcon label, which becomes visible once it gets a non-blank
        /// value.
        /// </summary>
        public static BindableProperty IconTextProperty = BindableProperty.Create("IconText", typeof(string), typeof(GradientButtonSec), string.Empty, BindingMode.OneWay, null, (bindable, oldvalue, newValue) => { (((GradientButtonSec)bindable) as GradientButtonSec).IconText = (string)newValue; });
        public string IconText
        {
            get { return (string)GetValue(IconTextProperty); }
            set
            {
                SetValue(IconTextProperty, (string)value);
                FaIcon.Text = value;
                if (!string.IsNullOrWhiteSpace(value))
                    FaIcon.IsVisible = true;
            }
        }

        /// <summary>
        /// FontSize affects only the text label. The icon's size is controlled separately through
        /// IconFontSize.
        /// </summary>
        public static BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(GradientButtonSec), 12.0, BindingMode.OneWay, null, (bindable, value, newValue) => { (((GradientButtonSec)bindable) as GradientButtonSec).FontSize = (double)newValue; });
        public double FontSize
        {
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
                TextLabel.FontSize = value;
            }
        }

        /// <summary>
        /// Both size defaults of 12.0 stay unapplied until a different value is set, because
        /// changed callbacks run only on actual change.
        /// </summary>
        public static BindableProperty IconFontSizeProperty = BindableProperty.Create("IconFontSize", typeof(double), typeof(GradientButtonSec), 12.0, BindingMode.OneWay, null, (bindable, value, newValue) => { (((GradientButtonSec)bindable) as GradientButtonSec).IconFontSize = (double)newValue; });
        public double IconFontSize
        {
            get
            {
                return (double)GetValue(IconFontSizeProperty);
            }
            set
            {
                SetValue(IconFontSizeProperty, value);
                FaIcon.FontSize = value;
            }
        }

        /// <summary>
        /// The 40.0 default also never reaches HeightRequest by itself. For example, a button that
        /// never sets CustomHeightRequest reports 40 from the getter while HeightRequest keeps
        /// whatever the XAML gave it.
        /// </summary>
        public static BindableProperty CustomHeightRequestProperty = BindableProperty.Create("CustomHeightRequest", typeof(double), typeof(GradientButtonSec), 40.0, BindingMode.OneWay, null, (bindable, value, newValue) => { (((GradientButtonSec)bindable) as GradientButtonSec).HeightRequest = (double)newValue; });
        public double CustomHeightRequest
        {
            get { return (double)GetValue(CustomHeightRequestProperty); }
            set {
                // The setter writes HeightRequest directly too, so direct assignment and binding
                // both end up resizing the control.
                SetValue(CustomHeightRequestProperty, (double)value);
                HeightRequest = (double)value;
            }
        }
        public GradientButtonSec()
        {
            InitializeComponent();

            var gstTap = new TapGestureRecognizer();
            // The press handler mirrors GradientButton: it acts only while enabled and runs on the
            // UI thread.
            gstTap.Tapped += (s, e) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (IsEnabled)
                    {
                        AnchorX = 0.48;
                        AnchorY = 0.48;
                        // Two 50 ms linear steps, down to 0.8 and back to 1, around the 0.48
                        // anchor.
                        await this.ScaleTo(0.8, 50, Easing.Linear);
                        await this.ScaleTo(1, 50, Easing.Linear);
                        // IsEnabled is re-checked because it can change during the awaited
                        // animation.
                        if (Command != null && IsEnabled)
                            Command.Execute(CommandParameter);
                        // Clicked is raised after the command, and even when no command is bound.
                        Clicked?.Invoke(this, EventArgs.Empty);
                    }
                });
            };
            GestureRecognizers.Add(gstTap);
        }
    }
}
