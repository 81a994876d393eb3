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
using DradeVo.App.Repository;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicioPage : ContentPage
    {
        public ServicioPage(ServicioViewModel vm)
        {
            // This page shows no navigation bar of its own.
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            TapGestureRecognizer pTap = new TapGestureRecognizer();
            pTap.Tapped += lblPersona_Tapped;
            LblPaginaWeb.GestureRecognizers.Add(pTap);

            img.Source = ExpandDirectoryImage.ExpandImage("carro_servicio", 180, 180);
        }

        private void lblPersona_Tapped(object sender, EventArgs e)
        {
            // LblPaginaWeb.Text must hold an absolute URI; new Uri throws on empty or relative
            // text, and the exception escapes this tap handler.
            Device.OpenUri(new Uri(LblPaginaWeb.Text));
        }
    }
}
