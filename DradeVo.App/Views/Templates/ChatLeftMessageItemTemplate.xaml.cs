/*
 * Code-behind for a Xamarin.Forms view whose layout comes from its paired XAML, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatLeftMessageItemTemplate : ContentView
    {
        public ChatLeftMessageItemTemplate()
        {
            // Builds the XAML-defined content, so named child elements stay null until this call
            // completes.
            InitializeComponent();
        }
    }
}
