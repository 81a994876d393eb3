/*
 * Handlers for the main page's tiles, plus its appearing hook. Each tile handler gets a page type,
 * either from a view-model tile entry or a fixed list page, and pushes a new instance only when no
 * page of that type is already on the navigation or modal stack. OnAppearing fills the greeting
 * and logo from stored settings and localized resources.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Plugin.Multilingual;
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    public partial class PrincipalPage : ContentPage
    {

        async void ViciosTapped(View obj)
        {
            // The `as` cast gives null for a value that is not a Type, and then the tap does
            // nothing.
            var Pagina = _vm.ViciosOcultos.PageType as System.Type;
            if (Pagina != null)
            {
                // Checking both stacks stops a second tap, or a page already open modally, from
                // pushing a duplicate.
                if (Navigation.NavigationStack.All(x => x.GetType() != Pagina) && Navigation.ModalStack.All(x => x.GetType() != Pagina))
                {
                    // Activator builds the page through the type's public parameterless
                    // constructor.
                    var pagerecor = Activator.CreateInstance(Pagina) as Page;
                    await Navigation.PushAsync(pagerecor);
                }

            }

        }
        async void ViciosOcultosTapped(View obj)
        {
            var Pagina = _vm.ViciosOcultos.PageType as System.Type;
            if (Pagina != null)
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != Pagina) && Navigation.ModalStack.All(x => x.GetType() != Pagina))
                {
                    var pagerecor = Activator.CreateInstance(Pagina) as Page;
                    await Navigation.PushAsync(pagerecor);
                }

            }

        }
        async void PaseSalidaTapped(View obj)
        {


            var Pagina = _vm.PaseSalida.PageType as System.Type;
            if (Pagina != null)
            {
                if (Navigation.NavigationStack.All(x => x.GetType() != Pagina) && Navigation.ModalStack.All(x => x.GetType() != Pagina))
                {
                    var pagerecor = Activator.CreateInstance(Pagina) as Page;
                    await Navigation.PushAsync(pagerecor);
                }

            }

        }


        async void PaseInvitadoTapped(View obj)
        {
            {
                // The navigation and modal stack checks are nested here rather than joined, but
                // they gate the push the same way.
                if (Navigation.NavigationStack.All(x => x.GetType() != typeof(PaseInvitadoListPage)))
                {
                    if (Navigation.ModalStack.All(x => x.GetType() != typeof(PaseInvitadoListPage)))
                    {
                        // The title comes from the app resource set in the current Multilingual
                        // culture. The 148 is passed to the list page unchanged.
                        var recursos = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                        var cultura = CrossMultilingual.Current.CurrentCultureInfo;
                        await Navigation.PushAsync(new PaseInvitadoListPage(148, recursos.GetString("PasedeInvitado", cultura)));
                    }

                }
            }

        }
        protected override async void OnAppearing()
        {
            var recursos = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var cultura = CrossMultilingual.Current.CurrentCultureInfo;
            // The base call runs before the label and logo are set.
            base.OnAppearing();
            // The label becomes the localized greeting, a space, then the stored user name.
            LabelNombre.Text = recursos.GetString("Bienvenido", cultura) + " " + Settings.NombreUser;
            this.ImagenLogo.Source = Settings.LogoZona;
        }
    }
}
