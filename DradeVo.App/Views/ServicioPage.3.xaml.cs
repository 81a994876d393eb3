/*
 * Opens the web address shown in LblPaginaWeb when the label is tapped.
 */
using System;
using DradeVo.App.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using DradeVo.App.Entities;
using DradeVo.App.Services;

namespace DradeVo.App.Views
{
    public partial class ServicioPage : ContentPage
    {
        private void lblPersona_Tapped(object sender, EventArgs e)
        {
            // The label text must be an absolute URI, or the Uri constructor throws before
            // anything opens.
            Device.OpenUri(new Uri(LblPaginaWeb.Text));
        }
    }
}
