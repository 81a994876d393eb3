/*
 * A Grid that behaves as a button: a single tap gesture plays a short shrink-and-restore
 * animation, then runs the bound command and raises Clicked. Text and FontSize are bindable
 * properties mirrored onto the XAML label, with each property-changed callback routing back
 * through the CLR setter.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App
{
    public partial class GradientButton : Grid
    {
        public event EventHandler Clicked;

        public static readonly BindableProperty CommandProperty = BindableProperty.Create<GradientButton, ICommand>(p => p.Command, null, BindingMode.OneWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create<GradientButton, object>(p => p.CommandParameter, null, BindingMode.OneWay);
        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }
        /// <summary>
        /// The callback calls the Text setter, whose SetValue stores an equal value, so no second
        /// callback fires and the loop stops after one pass.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(GradientButton), string.Empty, BindingMode.OneWay, null, (bindable, oldValue, newValue) => { (((GradientButton)bindable) as GradientButton).Text = (string)newValue; });
        public string Text { get { return (string)GetValue(TextProperty); } set {
                SetValue(TextProperty, (string)value);
                TextLabel.Text = value;
                // The label is only ever made visible here and never hidden, so setting blank text
                // later leaves an empty label showing.
                if (!string.IsNullOrWhiteSpace(value))
                    TextLabel.IsVisible = true;
        } }

        /// <summary>
        /// The 12.0 default is not pushed to the label, because the callback runs only when the
        /// value changes.
        /// </summary>
        public static BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(GradientButton), 12.0, BindingMode.OneWay, null, (bindable, value, newValue) => { (((GradientButton)bindable) as GradientButton).FontSize = (double)newValue; });
        public double FontSize { get
            {
                return (double)GetValue(FontSizeProperty);
            } set
            {
                SetValue(FontSizeProperty, value);
                TextLabel.FontSize = value;
            }
        }

        public GradientButton()
        {
            InitializeComponent();

            var gstTap = new TapGestureRecognizer();
            gstTap.Tapped += (s, e) =>
            {
                // The tap work runs on the UI thread because it animates and touches view state.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (IsEnabled)
                    {
                        // Scaling pivots on an anchor just off centre, at 0.48 of width and
                        // height.
                        AnchorX = 0.48;
                        AnchorY = 0.48;
                        // Two 50 ms steps, down to 0.8 and back to 1, give about 100 ms of press
                        // feedback before any action runs.
                        await this.ScaleTo(0.8, 50, Easing.Linear);
                        await this.ScaleTo(1, 50, Easing.Linear);
                        // IsEnabled is checked again because the control may have been disabled
                        // during the awaited animation.
                        if (Command != null && IsEnabled)
                            Command.Execute(CommandParameter);
                        // Clicked fires after the command, and regardless of whether a command is
                        // bound.
                        if (Clicked != null)
                            Clicked(this, EventArgs.Empty);
                    }
                });
            };
            GestureRecognizers.Add(gstTap);
        }
    }
}
