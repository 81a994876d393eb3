/*
 * Code-behind for a page that hides its navigation bar, binds to its own view model, and on a
 * button tap pushes a RequestZonasPage unless one is already open.
 */
using System;
using System.Linq;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZonasUsuarioPage : ContentPage
    {
        
        private ZonasUsuarioViewModel _vm;

        public ZonasUsuarioPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            
            _vm = new ZonasUsuarioViewModel();

            this.BindingContext = _vm;
        }

        private async void RoundedButton_OnClicked(object sender, EventArgs e)
        {
            // Checking both stacks keeps repeated taps from pushing a second RequestZonasPage
            // while one is shown, whether it was pushed or presented modally.
            if (!this.Navigation.NavigationStack.Any(x => x.GetType() == typeof(RequestZonasPage)) &&
                !this.Navigation.ModalStack.Any(x => x.GetType() == typeof(RequestZonasPage)))
            {
                await this.Navigation.PushAsync(new RequestZonasPage() );
            }

            
        }
    }
}
