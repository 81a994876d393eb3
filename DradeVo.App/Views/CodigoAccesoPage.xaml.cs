/*
 * Shows the access-code screen without a navigation bar and binds it to a new view model whose
 * property-change notifications drive closing. Once the page disappears it clears the view model's
 * Active flag, so later close notifications are ignored.
 */
using DradeVo.App.Helpers;
using System;
using System.Reflection;
using System.Resources;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    public partial class CodigoAccesoPage : ContentPage
    {
        DradeVo.App.ViewModel.CodigoAccesoViewModel vm;
        public CodigoAccesoPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            vm = new DradeVo.App.ViewModel.CodigoAccesoViewModel();
            vm.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Vm_PropertyChanged);
            this.BindingContext = vm;

            this.Disappearing += QrPage_Disappearing;
        }
        private void QrPage_Disappearing(object sender, EventArgs e)
        {
            // Both close branches in Vm_PropertyChanged check Active, so clearing it stops them
            // acting on a page that has left the stack.
            vm.Active = false;
        }

        void Vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The alert texts are looked up again on every notification, in the culture the
            // multilingual plugin currently reports.
            var pr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var cult = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            if (e.PropertyName == "Close" && vm.Active)
            {
                // The alert is not awaited, so the pop below starts while the alert is still
                // showing.
                DisplayAlert(pr.GetString("CódigoAcceso", cult), pr.GetString("ElCódigoDeAccesoHaCaducado", cult), pr.GetString("Aceptar", cult));
                Navigation.PopAsync();
            }
            // Like Close, this skips the pop once the page has gone.
            if (e.PropertyName == "CloseError" && vm.Active)
            {
                Navigation.PopAsync();
            }
        }
    }
}
