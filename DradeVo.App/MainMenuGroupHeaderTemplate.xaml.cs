/*
 * Code-behind for a XAML content view; the constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App
{
    public partial class MainMenuGroupHeaderTemplate : ContentView
    {
        public MainMenuGroupHeaderTemplate()
        {
            InitializeComponent();
        }
    }
}
