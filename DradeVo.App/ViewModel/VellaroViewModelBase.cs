/*
 * Base for the app's view models, adding a loading flag whose setter keeps IsEnabled its opposite
 * so bound controls are disabled while loading.
 */
using GalaSoft.MvvmLight;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class VellaroViewModelBase : ViewModelBase
    {
        private bool _isLoading;
        private bool _isEnabled;

        public bool IsLoading { get { return _isLoading; } set { _isLoading = value; IsEnabled = !value; RaisePropertyChanged("IsLoading"); } }

        public bool IsEnabled { get { return _isEnabled; } set { _isEnabled = value; RaisePropertyChanged("IsEnabled"); } }

        public VellaroViewModelBase()
        {
            IsLoading = false;
        }
    }
}
