/*
 * Code-behind for a ContentView whose layout is declared in XAML that is compiled at build time.
 */
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccesoViewItemTemplate : ContentView
    {
        public AccesoViewItemTemplate()
        {
            // Builds the children declared in XAML; named elements are null until this call runs.
            InitializeComponent();
        }      
    }
}
