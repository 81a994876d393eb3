using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    /// <summary>
    /// Notification item that announces an event (calendar mark, title, date, text).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacionEventItemTemplate : ContentView
    {
        public NotificacionEventItemTemplate()
        {
            InitializeComponent();
        }
    }
}
