/*
 * Shows a page bound to a PersonalViewModel built for the given record id, titles it from a
 * localized resource string, and pops the navigation stack on cancel.
 */
using System;
using System.Reflection;
using DradeVo.App.Helpers;
using DradeVo.App.Resources;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BajaDefinitivaPersonalPage : ContentPage
    {
        private PersonalViewModel _vm;
        public BajaDefinitivaPersonalPage(long idRegistro)
        {
            // Resources are looked up in the assembly holding TranslateExtension, in the culture
            // the multilingual plugin currently reports.
            var rm = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new PersonalViewModel(this.Navigation, idRegistro);
            // GetString returns null for a missing key, so the title falls back to an empty
            // string.
            _vm.PageTitleB = rm.GetString("BAJADEFINITIVA", ci) ?? "";
            BindingContext = _vm;
        }
        
        private async void CancelarButton_OnClicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
