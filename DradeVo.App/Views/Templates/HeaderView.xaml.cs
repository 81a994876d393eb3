/*
 * Code-behind for a header view whose content comes entirely from its compiled XAML.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderView
    {
        public HeaderView()
        {
            // Without this call the view stays empty.
            InitializeComponent();
        }
    }
}
