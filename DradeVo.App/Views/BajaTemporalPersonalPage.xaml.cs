/*
 * Shows a PersonalViewModel built for one record id with a localized title, and pops back on
 * cancel.
 */
using System;
using System.Reflection;
using System.Resources;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
        [XamlCompilation(XamlCompilationOptions.Compile)]
        public partial class BajaTemporalPersonalPage : ContentPage
        {
            PersonalViewModel _vm;
        
            public BajaTemporalPersonalPage(long idRegistro)
            {
                // Reads strings from the AppResources set in the assembly holding
                // TranslateExtension, using the multilingual plugin's current culture.
                var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                
                Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
                InitializeComponent();
                
                _vm = new DradeVo.App.ViewModel.PersonalViewModel(Navigation, idRegistro);
                // GetString returns null when the key has no entry, so the title falls back to an
                // empty string.
                _vm.PageTitleTemporal = resmgr.GetString("BAJATEMPORAL", ci) ?? "";
                this.BindingContext = _vm;
            }
            /// <summary>
            /// Event handlers must be async void; awaiting PopAsync removes this page from the
            /// stack.
            /// </summary>
            private async void CancelarButton_OnClicked(object sender, EventArgs e)
            {
                await Navigation.PopAsync();
            }
        }
}
