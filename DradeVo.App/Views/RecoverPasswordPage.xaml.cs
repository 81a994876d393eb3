/*
 * Hides the navigation bar, binds a new RecoverPasswordViewModel and closes the page when that
 * model raises PropertyChanged for Close.
 */
using System.ComponentModel;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    /// <summary>
    /// Asks the server to mail a new access code; leaves once it has been sent.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverPasswordPage : ContentPage
    {
        private readonly RecoverPasswordViewModel _vm;

        public RecoverPasswordPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new RecoverPasswordViewModel();
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
        }

        /// <summary>
        /// Pops this page when the navigation stack holds more than one page, otherwise closes the
        /// top modal page if there is one; with neither stack to pop, the page stays open.
        /// </summary>
        private async void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Close")
            {
                if (Navigation.NavigationStack.Count > 1)
                    await Navigation.PopAsync();
                else if (Navigation.ModalStack.Count > 0)
                    await Navigation.PopModalAsync();
            }
        }
    }
}
