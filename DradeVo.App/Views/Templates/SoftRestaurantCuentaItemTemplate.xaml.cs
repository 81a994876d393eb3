/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes from XAML compiled at build
 * time.
 */
namespace DradeVo.App.Views.Templates {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoftRestaurantCuentaItemTemplate : ContentView {
        
        public SoftRestaurantCuentaItemTemplate() {
            // Builds the child elements declared in the XAML; the view stays empty without this
            // call.
            this.InitializeComponent();
        }
    }
}
