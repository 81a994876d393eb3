/*
 * Xamarin.Forms page that hides its navigation bar and binds its XAML to a given notification view
 * model.
 */
using DradeVo.App.ViewModel;
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    public partial class NotificacionPage : ContentPage
    {
        NotificacionViewModel _vm;

        /// <summary>
        /// Chains to the other constructor with a view model built from 0.
        /// </summary>
        public NotificacionPage() : this(new NotificacionViewModel(0))
        {
           
        }

        public NotificacionPage(NotificacionViewModel viewModel)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            this._vm = viewModel;
            BindingContext = _vm;
        }
    }
}
