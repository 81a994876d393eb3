// Stand-in for ThriveGmbH.BottomNavigationBar.XF (assembly BottomBar.XamarinForms, not served): a tabbed page
// whose tabs Android shows as a bottom navigation bar.
using Xamarin.Forms;

namespace BottomBar.XamarinForms
{
    public class BottomBarPage : TabbedPage
    {
        public static readonly BindableProperty FixedModeProperty =
            BindableProperty.Create(nameof(FixedMode), typeof(bool), typeof(BottomBarPage), false);

        /// <summary>Every tab keeps its title shown, instead of only the selected one.</summary>
        public bool FixedMode
        {
            get => (bool)GetValue(FixedModeProperty);
            set => SetValue(FixedModeProperty, value);
        }
    }
}
