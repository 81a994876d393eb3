/*
 * Code-behind for a XAML-defined item template; it adds no logic beyond loading its markup.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventoItemTemplate
    {
        public EventoItemTemplate()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
