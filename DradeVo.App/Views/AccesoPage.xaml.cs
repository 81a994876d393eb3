/*
 * Shows a page bound to an AccesoViewModel with the navigation bar hidden. Tapping the image
 * pushes a Common.ImagenPage for the view model's Evento.Foto when that value is not blank and no
 * ImagenPage is already on the navigation or modal stack. The page pops itself when the view model
 * raises a property change named "Close".
 */
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccesoPage : ContentPage
	{
		AccesoViewModel _vm;

        /// <summary>
        /// Without arguments, the page builds its own view model from 0.
        /// </summary>
        public AccesoPage() : this(new AccesoViewModel(0))
		{
            
        }

		public AccesoPage(AccesoViewModel viewModel)
		{
            NavigationPage.SetHasNavigationBar(this, false);
			
			InitializeComponent();
			_vm = viewModel;
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;

            img.GestureRecognizers.Add(new TapGestureRecognizer(async (view) =>
            {
                if (!String.IsNullOrWhiteSpace(_vm.Evento.Foto))
                {
                    var imagen = new Common.ImagenPage(_vm.Evento.Foto);

                    // Checking both stacks stops repeated taps from opening a second ImagenPage.
                    if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(Common.ImagenPage)))
                    {
                        if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(Common.ImagenPage)))
                        {
                            await Navigation.PushAsync(imagen);
                        }
                    }
                }
            }));
		}

        void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored, and the pop is started without being awaited.
            if (e.PropertyName == "Close")
            {
                Navigation.PopAsync();
            }
        }
    }
}
