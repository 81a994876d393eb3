using System.Windows.Input;
using Xamarin.Forms;


namespace DradeVo.App
{
	/// <summary>
	/// Label drawn in the icon font. Text holds the glyph to show.
	/// </summary>
	public class FontAwesomeIcon : Label
	{

		public FontAwesomeIcon()
		{
			FontFamily = Typeface;
		}
		/// <summary>
		/// When no glyph is passed, Text is left null.
		/// </summary>
		public FontAwesomeIcon(string fontAwesomeIcon = null)
		{
			FontFamily = Typeface;
			Text = fontAwesomeIcon;
		}



		/// <summary>
		/// Both constructors use this name as FontFamily, so it has to resolve to the icon font on
		/// each platform.
		/// </summary>
		public const string Typeface = "FontAwesome";

		/// <summary>
		/// Two-way binding, with a null default.
		/// </summary>
		public static readonly BindableProperty CommandProperty =
			BindableProperty.Create<FontAwesomeIcon, ICommand>(p => p.Command, null, BindingMode.TwoWay);

		/// <summary>
		/// Gets or sets the command associated with this Bindable Property
		/// </summary>
		/// <value>The command.</value>
		public ICommand Command
		{
			get
			{
				return (ICommand)GetValue(CommandProperty);
			}
			set
			{
				SetValue(CommandProperty, value);
			}
		}

		/// <summary>
		/// Attach this parameter to the Command bindable property if any
		/// </summary>
		public static readonly BindableProperty CommandParameterProperty =
			BindableProperty.Create<FontAwesomeIcon, object>(p => p.CommandParameter, null, BindingMode.TwoWay);

		/// <summary>
		/// Gets or sets the command parameter.
		/// </summary>
		/// <value>The command parameter.</value>
		public object CommandParameter
		{
			get
			{
				return GetValue(CommandParameterProperty);
			}
			set
			{
				SetValue(CommandParameterProperty, value);
			}
		}
		public event System.EventHandler Clicked;
	}
}
