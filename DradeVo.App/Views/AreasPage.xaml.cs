/*
 * Shows a list of areas bound to an AreasViewModel and opens an AreaPage for a chosen area id. The
 * id comes either from a tapped list row or from a MessagingCenter message sent by an
 * AreaConHijosItemTemplate. Both paths push the page only when no AreaPage is already open. The
 * list height is set from the area count once the view model stops loading.
 */
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Templates;
using System;
using System.Linq;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreasPage : Xamarin.Forms.ContentPage
    {
        AreasViewModel _vm;
        public AreasPage()
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new AreasViewModel();
            BindingContext = _vm;
            // The handler sizes MainList from the loaded areas, so it must be attached before
            // loading can finish.
            _vm.PropertyChanged += _vm_PropertyChanged;
            // Lets nested item templates request navigation by sending an area id under
            // "AreaSeleccionada", without holding a reference to this page.
            Xamarin.Forms.MessagingCenter.Subscribe<AreaConHijosItemTemplate, int>(this, "AreaSeleccionada", Callback);
        }
        private async void Callback(AreaConHijosItemTemplate areaConHijosItemTemplate, int id)
        {
            AreaPage AreaPagePage = new AreaPage(new AreaViewModel(id));
            // Skips the push when an AreaPage is already on the navigation or modal stack, so
            // repeated taps or messages do not stack duplicates.
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(AreaPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(AreaPage)))
                {
                    await Navigation.PushAsync(AreaPagePage);
                }
            }
        }
        private void _vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Resizes only once loading has finished and at least one area exists.
            if (e.PropertyName == "IsLoading" && !_vm.IsLoading && _vm != null && _vm.Areas.Count>0)
            {                
                // Each area gets 210 units of height, so 3 areas give a HeightRequest of 630.
                MainList.HeightRequest = _vm.Areas.Count * 210;
            }
        }

        private async void ListView_OnItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // The row's SelectedItem is cast to Areas, and its IdArea builds the new AreaViewModel
            // before the same duplicate check as Callback.
            AreaPage AreaPagePage = new AreaPage(new AreaViewModel(((Areas)((Xamarin.Forms.ListView)sender).SelectedItem).IdArea));

            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(AreaPage)))
            {
                if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(AreaPage)))
                {
                   await Navigation.PushAsync(AreaPagePage);
                }
            }
        }
        private async void ViewCell_Appearing(object sender, EventArgs e)
        {
        }
    }
}
