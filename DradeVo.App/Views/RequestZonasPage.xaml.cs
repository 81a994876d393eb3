/*
 * A Xamarin.Forms page, with its navigation bar hidden, binds to a view model it creates itself
 * and pops itself off the navigation stack once that view model reports Close as true.
 */
namespace DradeVo.App.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class RequestZonasPage : global::Xamarin.Forms.ContentPage {
        
        private global::DradeVo.App.ViewModel.RequestZonaViewModel viewModel;
        
        public RequestZonasPage() {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            this.InitializeComponent();
            this.viewModel = new global::DradeVo.App.ViewModel.RequestZonaViewModel();
            viewModel.PropertyChanged += this.ViewModelOnPropertyChanged;
            this.BindingContext = this.viewModel;
        }
        
        private async void ViewModelOnPropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e) {
            // Only a change to Close that leaves it true navigates back, so changes to other
            // properties do nothing.
            if (((e.PropertyName == "Close") 
                        && this.viewModel.Close)) {
                await Navigation.PopAsync();
            }
        }
    }
}
