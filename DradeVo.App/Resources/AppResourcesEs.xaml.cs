/*
 * Code-behind for the Spanish resource dictionary; the constructor loads the entries declared in
 * its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppResourcesEs : ResourceDictionary
    {
        public AppResourcesEs()
        {
            InitializeComponent();
        }
    }
}
