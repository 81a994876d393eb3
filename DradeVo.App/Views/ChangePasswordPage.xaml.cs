/*
 * Creates its own ChangePasswordViewModel, binds it, and leaves the page once the view model's
 * Close property turns true.
 */
using System.ComponentModel;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    /// <summary>
    /// Changes the signed-in user's password; leaves once the server accepts the new one.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        private readonly ChangePasswordViewModel _vm;

        public ChangePasswordPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new ChangePasswordViewModel();
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
        }

        private async void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Close changing to false is ignored; only a true value leads to navigation.
            if (e.PropertyName == nameof(_vm.Close) && _vm.Close)
            {
                // RaisePropertyChanged("Close") comes twice per save; leave only once.
                _vm.PropertyChanged -= VmOnPropertyChanged;
                // Pops from whichever stack holds the page: the navigation stack when a page sits
                // below it, otherwise the modal stack. With neither, the page stays.
                if (Navigation.NavigationStack.Count > 1)
                    await Navigation.PopAsync();
                else if (Navigation.ModalStack.Count > 0)
                    await Navigation.PopModalAsync();
            }
        }
    }
}
