/*
 * Checks the camera and storage permissions before they are used, and asks for any that are not
 * yet granted. Each method first gets the current multilingual culture, checks each permission's
 * status and sends a request only when something is missing. On any denial it shows a localized
 * alert whose confirm button opens the app settings. Both methods return true only when every
 * needed permission ends up granted, and false otherwise.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Resources;
using System.Reflection;
using System.Globalization;
using Plugin.Multilingual;
using Xamarin.Forms;



namespace DradeVo.App.Helpers
{
    public class Permisos
    {
        //Revisa se li usurio tiene permisos de almacenamiento y camara
        public async Task<bool> RevisaPermisosCamara()
        {
            // Alert texts come from the AppResources resource set in the assembly that holds
            // TranslateExtension, read in the culture the multilingual plugin reports.
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            // ConfigureAwait(true) resumes on the captured context, which keeps the later
            // DisplayAlert call on the page's context.
            var statusCamara = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera).ConfigureAwait(true);
            var statusAlmacenamiento = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage).ConfigureAwait(true);

            // If either permission is missing, both are requested together in one call.
            if (statusCamara != PermissionStatus.Granted || statusAlmacenamiento != PermissionStatus.Granted)
            {
                var resultado = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage }).ConfigureAwait(true);
                // One non-granted entry in the result counts as a denial, so camera granted with
                // storage denied still leads to the alert.
                var denegado = resultado.Any(x => x.Value != PermissionStatus.Granted);

                if (denegado)
                {
                    bool res = await App.Current.MainPage.DisplayAlert(resmgr.GetString("Importante", ci), resmgr
                        .GetString("PermisosCamaraYAlmacenamientoNecesarios", ci), resmgr
                        .GetString("IrAConfiguracion", ci), resmgr.GetString("CancelarMin", ci));

                    if (res)
                        CrossPermissions.Current.OpenAppSettings();
                    // Returns false whichever button was pressed, so a change made in settings
                    // only shows up on a later call.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Revisa si el usurio tiene permisos de almacenamiento
        /// </summary>
        /// <returns>True si los permisos estan habilitados</returns>
        public async Task<bool> RevisaPermisosAlmacenamiento()
        {
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            var statusAlmacenamiento = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage).ConfigureAwait(true);

            if (statusAlmacenamiento != PermissionStatus.Granted)
            {
                var resultado = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage }).ConfigureAwait(true);
                var denegado = resultado.Any(x => x.Value != PermissionStatus.Granted);

                if (denegado)
                {
                    bool res = await App.Current.MainPage.DisplayAlert(resmgr.GetString("Importante", ci), resmgr
                        .GetString("PermisoAlmacenamientoNecesario", ci), resmgr
                        .GetString("IrAConfiguracion", ci), resmgr.GetString("CancelarMin", ci));

                    if (res)
                        CrossPermissions.Current.OpenAppSettings();
                    return false;
                }
            }
            return true;
        }
    }
}
