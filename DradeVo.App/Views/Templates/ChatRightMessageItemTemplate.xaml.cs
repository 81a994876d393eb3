/*
 * Code-behind for the right-side chat bubble; it only loads the XAML layout, whose bindings fill
 * in the text, image and date.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatRightMessageItemTemplate : ContentView
    { 
        public ChatRightMessageItemTemplate()
        {
            // Builds the bubble from the XAML; without it the template would render empty.
            InitializeComponent(); 
        }
    }
}
