/*
 * Shows an event page bound to an EventoViewModel, with the navigation bar hidden. Tapping the
 * image opens its photo in an ImagenPage. The page listens to the view model and pops itself off
 * the navigation stack when the view model raises a "Close" property change.
 */
using DradeVo.App.ViewModel;
using FFImageLoading.Forms;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using DradeVo.App.Services;
using DradeVo.App.Helpers;
using GalaSoft.MvvmLight;
using DradeVo.App.Views.Common;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventoPage : ContentPage
    {

        private EventoViewModel _vm;
        /// <summary>
        /// Delegates to the main constructor with a view model built from 0, so both constructors
        /// share the same setup.
        /// </summary>
        public EventoPage() : this(new EventoViewModel(0))
        {
        }

        public EventoPage(EventoViewModel viewModel)
        {

            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = viewModel;

            _vm.PropertyChanged += VmOnPropertyChanged;

            BindingContext = _vm;


            img.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                    // A null or blank photo makes the tap do nothing.
                    if (!string.IsNullOrWhiteSpace(_vm.Evento.Foto))
                    {
                        var page = new ImagenPage(_vm.Evento.Foto);

                        // Both the pushed and modal stacks are checked, so a new ImagenPage is
                        // pushed only when neither already holds one.
                        var item = Navigation.NavigationStack.Any(x => x.GetType() == typeof(ImagenPage));
                        if (!item)
                        {
                            item = Navigation.ModalStack.Any(x => x.GetType() == typeof(ImagenPage));
                            if (!item)
                            {
                                await Navigation.PushAsync(page);
                            }
                        }
                    }
                }

                ));
        }

        

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "Close" is acted on; every other property name is ignored.
            switch (e.PropertyName)
            {
                case "Close":
                    Navigation.PopAsync();
                    break;
            }
        }
    }
}
