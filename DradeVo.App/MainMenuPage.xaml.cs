/*
 * Side-menu page whose list is bound to a SamplesViewModel built on the navigation passed in.
 * Choosing an entry either opens it through the entry's NavigateToSample or, for the logout entry,
 * asks for confirmation, logs out and raises CerrarSesion for the owning page to handle.
 */
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.ViewModel;
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App
{
    public partial class MainMenuPage : ContentPage
    {
        /// <summary>
        /// Navigation supplied by the creator and used for menu entries, separate from this page's
        /// own Navigation property.
        /// </summary>
        private readonly INavigation _navigation;
        public event EventHandler CerrarSesion;
        public MainMenuPage(INavigation navigation)
        {
            InitializeComponent();
            _navigation = navigation;
            // The entries follow the permissions of the user now signed in.
            SamplesDefinition.ReloadSamples();
            BindingContext = new SamplesViewModel(navigation);
        }
        public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = sampleListView.SelectedItem as Sample;
            // Dialog texts come from the AppResources resource set in the assembly that holds
            // TranslateExtension, in the culture the multilingual plugin reports.
            ResourceManager manager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            if (item != null)
            {
                // The logout entry is recognised by its page type and is never navigated to.
                if (item.PageType == typeof(CerrarSesionPage))
                {
                    bool answer = await DisplayAlert(manager.GetString("CerrarSesiónMin", ci), manager.GetString("EstásSeguroQueDeseasCerrarSesión", ci), manager.GetString("Si", ci), manager.GetString("No", ci));
                    if (answer)
                    {
                        LoginModel loginModel = new LoginModel();
                        await loginModel.LogOutAsync();
                        // Raised only after LogOutAsync finishes and only when the user answered
                        // yes.
                        OnCerrarSesion();
                    }
                }
                else
                {
                    await item.NavigateToSample(_navigation);
                }
                // Clearing the selection lets the same entry be chosen again; a later call with no
                // selection falls through the null check.
                sampleListView.SelectedItem = null;
            }
        }
        async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            // Pops this page's own navigation stack, not the one stored in _navigation.
            await Navigation.PopAsync();
        }

        protected virtual void OnCerrarSesion()
        {
            CerrarSesion?.Invoke(this, EventArgs.Empty);
        }
    }
}
