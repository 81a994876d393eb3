/*
 * Page that hides its navigation bar and pushes a new DocumentosProteccionCivilPage each time
 * GridDocProteccionCivil is tapped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentosPage : ContentPage
    {
        public DocumentosPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            var tapGestureRecognizerProteccionCivil = new TapGestureRecognizer();
            tapGestureRecognizerProteccionCivil.Tapped += async (s, e) => await Navigation.PushAsync(new DocumentosProteccionCivilPage());
            // Must follow InitializeComponent, which creates the XAML-named grid; before that call
            // the field is null.
            GridDocProteccionCivil.GestureRecognizers.Add(tapGestureRecognizerProteccionCivil);
        }
    }
}
