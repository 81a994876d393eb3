/*
 * Adds a constructor that builds the layout and keeps the given id in actualId; urlVideo and
 * urlWEb are declared here but not assigned.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using DradeVo.App.Views.Common;


namespace DradeVo.App.Views
{
    public partial class ServicioPage : ContentPage
    {
        string actualId;
        string urlVideo;
        string urlWEb;

        public ServicioPage(string id)
        {
            InitializeComponent();

            actualId = id;
        }
    }
}
