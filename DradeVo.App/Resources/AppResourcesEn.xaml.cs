/*
 * Code-behind for the English resource dictionary; the constructor loads the entries declared in
 * its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppResourcesEn : ResourceDictionary
    {
        public AppResourcesEn()
        {
            InitializeComponent();
        }
    }
}
