/*
 * A stepper control holds an integer Number that the plus and minus click handlers change by one,
 * stopping at optional MinNumber and MaxNumber bounds. Number is a two-way bindable property. Each
 * set through its setter raises NumberChanged once: from the property-changed callback when the
 * value differs, or from the setter itself when it does not. The other bindable properties hold
 * colors and enabled flags for the layout.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Common
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NumberSelector : ContentView
	{
	    public NumberSelector ()
		{
			// Builds the compiled XAML layout of this view.
			InitializeComponent ();
		}

	    /// <summary>
	    /// Raised with a NumberEventArgs holding the current Number, both on real changes and when
	    /// the setter is called with the same value.
	    /// </summary>
	    public event EventHandler NumberChanged;

	    /// <summary>
	    /// Defaults to 1 and binds two-way, so clicks write the new value back to a bound source.
	    /// </summary>
	    public static BindableProperty NumberProperty = BindableProperty.Create(
	        propertyName: "Number",
	        returnType: typeof(int),
	        declaringType: typeof(NumberSelector),
	        defaultValue: 1,
	        defaultBindingMode: BindingMode.TwoWay,
	        propertyChanged: PropertyChanged);

	    private static void PropertyChanged(BindableObject bindable, object oldValue, object newValue)
	    {
	        var selector = (NumberSelector)bindable;
	        // Reads Number from the control instead of newValue; the two match once SetValue has
	        // stored the value.
	        selector.NumberChanged?.Invoke(selector, new NumberEventArgs() { Number = selector.Number });
	    }

	    public int Number
        {
            get => (int)GetValue(NumberProperty);

            set
            {
                // Compared before SetValue, because afterwards Number already equals value and
                // every set would look unchanged.
                var unchanged = Number == value;
                SetValue(NumberProperty, value);

                // Fires here only when the value is unchanged, because SetValue runs the callback
                // on a real change.
                if (unchanged)
                    NumberChanged?.Invoke(this, new NumberEventArgs() { Number = this.Number });
            }
        }
        public static BindableProperty ButtonsColorProperty =
	        BindableProperty.Create("ButtonsColor", typeof(Color), typeof(NumberSelector), defaultValue: Color.Accent, BindingMode.OneWay);
        public Color ButtonsColor
	    {
	        get => (Color)GetValue(ButtonsColorProperty);
            set => SetValue(ButtonsColorProperty, value);
	    }
        public static BindableProperty ButtonsIconsColorProperty =
	        BindableProperty.Create("ButtonsIconsColor", typeof(Color), typeof(NumberSelector), defaultValue: Color.AliceBlue, BindingMode.TwoWay);
	    public Color ButtonsIconsColor
	    {
	        get => (Color)GetValue(ButtonsIconsColorProperty);
            set => SetValue(ButtonsIconsColorProperty, value);
        }

	    public static BindableProperty LabelBackgroundColorProperty =
	        BindableProperty.Create("LabelBackgroundColor", typeof(Color), typeof(NumberSelector), defaultValue: Color.Transparent, BindingMode.OneWay);
	    public Color LabelBackgroundColor
	    {
	        get => (Color)GetValue(LabelBackgroundColorProperty);
            set => SetValue(LabelBackgroundColorProperty, value);
	    }

	    public static BindableProperty LabelTextColorProperty =
	        BindableProperty.Create("LabelTextColor", typeof(Color), typeof(NumberSelector), defaultValue: Color.Black, BindingMode.OneWay);
	    public Color LabelTextColor
	    {
	        get => (Color)GetValue(LabelTextColorProperty);
            set => SetValue(LabelTextColorProperty, value);
	    }

	    /// <summary>
	    /// The click handlers don't read IsEnabledMinus or IsEnabledPlus, so stepping is limited
	    /// only by MinNumber and MaxNumber.
	    /// </summary>
	    public static BindableProperty IsEnabledMinusProperty =
	        BindableProperty.Create("IsEnabledMinus", typeof(bool), typeof(NumberSelector), defaultValue:true, BindingMode.OneWay);
        public bool IsEnabledMinus
	    {
	        get => (bool)GetValue(IsEnabledMinusProperty);
            set => SetValue(IsEnabledMinusProperty, value);
	    }

	    public static BindableProperty IsEnabledPlusProperty =
	        BindableProperty.Create("IsEnabledPlus", typeof(bool), typeof(NumberSelector), defaultValue: true, BindingMode.OneWay);
        public bool IsEnabledPlus
	    {
	        get => (bool)GetValue(IsEnabledPlusProperty);
            set => SetValue(IsEnabledPlusProperty, value);
	    }


	    //MinNumber
	    public static BindableProperty MinNumberProperty =
	        BindableProperty.Create("MinNumber", typeof(int?), typeof(NumberSelector), null, BindingMode.TwoWay);

	    /// <summary>
	    /// Null means there is no lower limit for the minus button.
	    /// </summary>
	    public int? MinNumber
	    {
	        get => (int?) GetValue(MinNumberProperty);
            set => SetValue(MinNumberProperty, value);
	    }

	    //MaxNumber
	    public static BindableProperty MaxNumberProperty =
	        BindableProperty.Create("MaxNumber", typeof(int?), typeof(NumberSelector), null, BindingMode.TwoWay);

	    /// <summary>
	    /// Null means there is no upper limit for the plus button.
	    /// </summary>
	    public int? MaxNumber
	    {
	        get => (int?) GetValue(MaxNumberProperty);
            set => SetValue(MaxNumberProperty, value);
	    }

	    /// <summary>
	    /// Stops only when Number equals MinNumber. For example, with MinNumber 1, a Number of 2
	    /// becomes 1, and the next click returns early.
	    /// </summary>
	    private void BtnMinus_OnClicked(object sender, EventArgs e)
	    {
	        if(MinNumber != null && Number == MinNumber)
	            return;
	            // Goes through the Number setter, so NumberChanged is raised.
	            Number--;
	    }

	    /// <summary>
	    /// Mirrors the minus handler. With MaxNumber 5, a Number of 4 becomes 5, and the next click
	    /// returns early.
	    /// </summary>
	    private void BtnPlus_OnClicked(object sender, EventArgs e)
	    {
	        if (MaxNumber != null && Number == MaxNumber)
	            return;
	        Number++;
	    }
    }
}
