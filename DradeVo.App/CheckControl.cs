/*
 * A tappable row pairs a FontAwesome mark with a text label, and subclasses decide the glyphs and
 * the value a tap produces. Text and TextColor are pushed into the label by their property-changed
 * callbacks. Checked, CheckedColor and the tap all end in UpdateMark, which redraws the glyph and
 * its colour. A tap stores the new Checked value first and only then raises Clicked, so a handler
 * always reads the updated state.
 */
using System;
using Xamarin.Forms;

namespace DradeVo.App
{
    /// <summary>
    /// Common part of CustomCheckBox and CustomRadioButton: an icon-font mark and a text. A tap
    /// changes Checked (two-way) and raises Clicked with the BindingContext as sender, which the
    /// page handlers read as the bound item.
    /// </summary>
    public abstract class CheckControl : ContentView
    {
        /// <summary>
        /// The callback copies each new value straight into the inner label. It does not run for
        /// the default value, which equals the label's own starting text.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckControl), string.Empty,
            propertyChanged: (b, o, n) => ((CheckControl)b)._label.Text = (string)n);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CheckControl), Color.Black,
            propertyChanged: (b, o, n) => ((CheckControl)b)._label.TextColor = (Color)n);
        /// <summary>
        /// TwoWay lets a tap write back to a bound view-model property. The callback redraws the
        /// mark whenever the value changes, whether it came from a tap or from the binding.
        /// </summary>
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckControl), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CheckControl)b).UpdateMark());

        public event EventHandler Clicked;

        readonly FontAwesomeIcon _mark;
        readonly Label _label;
        /// <summary>
        /// This is a plain field, not a bindable property, so it cannot be bound. Its setter
        /// redraws the mark itself.
        /// </summary>
        Color _checkedColor = Color.Green;

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public Color TextColor { get { return (Color)GetValue(TextColorProperty); } set { SetValue(TextColorProperty, value); } }
        public bool Checked { get { return (bool)GetValue(CheckedProperty); } set { SetValue(CheckedProperty, value); } }

        public Color CheckedColor
        {
            get { return _checkedColor; }
            set { _checkedColor = value; UpdateMark(); }
        }

        /// <summary>Size of the mark.</summary>
        public int Size
        {
            get { return (int)_mark.FontSize; }
            // Setting the width to the font size keeps the mark column fixed, so labels in a stack
            // of these controls line up.
            set { _mark.FontSize = value; _mark.WidthRequest = value; }
        }

        public int TextFontSize
        {
            get { return (int)_label.FontSize; }
            set { _label.FontSize = value; }
        }

        /// <summary>
        /// The glyphs are FontAwesome code points and need the FontAwesomeIcon font to render.
        /// </summary>
        protected abstract string CheckedGlyph { get; }
        protected abstract string UncheckedGlyph { get; }

        /// <summary>The new value of Checked after a tap.</summary>
        protected abstract bool Toggle(bool current);

        protected CheckControl()
        {
            _mark = new FontAwesomeIcon { FontSize = 24, VerticalTextAlignment = TextAlignment.Center };
            _label = new Label { VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 8,
                Children = { _mark, _label }
            };
            // Order matters here: Checked is set before Clicked fires, so a handler sees the new
            // value. The sender is the BindingContext, not the control.
            GestureRecognizers.Add(new TapGestureRecognizer(view =>
            {
                Checked = Toggle(Checked);
                Clicked?.Invoke(BindingContext, EventArgs.Empty);
            }));
            UpdateMark();
        }

        void UpdateMark()
        {
            // Returns without drawing if the mark has not been created yet.
            if (_mark == null)
                return;
            _mark.Text = Checked ? CheckedGlyph : UncheckedGlyph;
            // An unchecked mark is always gray, whatever CheckedColor is.
            _mark.TextColor = Checked ? CheckedColor : Color.Gray;
        }
    }

    /// <summary>Single choice within a group: a tap always selects; the page clears the others.</summary>
    public class CustomRadioButton : CheckControl
    {
        protected override string CheckedGlyph => "\uf192";   // dot-circle-o
        protected override string UncheckedGlyph => "\uf10c"; // circle-o
        /// <summary>
        /// Always returning true means tapping a radio button that is already selected leaves it
        /// selected.
        /// </summary>
        protected override bool Toggle(bool current) => true;
    }
}
