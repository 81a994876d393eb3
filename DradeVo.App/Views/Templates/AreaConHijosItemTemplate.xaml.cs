using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreaConHijosItemTemplate : ContentView
    {
        public AreaConHijosItemTemplate()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // The tapped element's binding context supplies the area, so taps on anything not
            // bound to an AreasHijo give null and send nothing.
            var area = (sender as BindableObject)?.BindingContext as Entities.AreasHijo;
            // Subscribers receive this view as sender and only the area's IdArea.
            if (area != null)
                MessagingCenter.Send(this, "AreaSeleccionada", area.IdArea);
        }
    }
}
