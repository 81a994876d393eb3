/*
 * Shows one incident bound to an IncidenteViewModel, with the navigation bar hidden. The chat
 * button's text follows the view model's ChatText. Tapping the image opens the incident photo, and
 * the chat page for the incident's id opens from either the options sheet or the chat button.
 */
using System;
using System.Linq;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentePage
    {
        private readonly IncidenteViewModel _vm;

        /// <summary>
        /// Uses a view model built with id 0L.
        /// </summary>
        public IncidentePage() 
            : this(new IncidenteViewModel(0L))
        {
        }

        public IncidentePage(IncidenteViewModel viewModel)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = viewModel;
            // The handler writes chatButton.Text directly, so it needs the view model, not the
            // binding.
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
            img.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
            {
                // A blank or whitespace photo value makes the tap do nothing.
                if (!string.IsNullOrWhiteSpace(_vm.Incidente.Foto))
                {
                    var viewImagen = new ImagenPage(_vm.Incidente.Foto);
                    // Both stacks are checked, so repeated taps push at most one ImagenPage while
                    // one is already open.
                    if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(ImagenPage)))
                    {
                        if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(ImagenPage)))
                        {
                            await Navigation.PushAsync(viewImagen);
                        }
                    }
                }
            }));
        }

        private void VmOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.IncidenteViewModel.ChatText))
            {
                chatButton.Text = _vm.ChatText;
            }
        }

        private async void StopButton_OnClicked(object sender, EventArgs e)
        {

        }

        private async void MainLabelNavigation_OnClicked(object sender, EventArgs e)
        {
            string[] arrayOpcioonActionSheet = { "Chat" };
            // Cancelling or dismissing the sheet returns "Cancelar" or null, and the default case
            // ignores both.
            var opcionSelected = await DisplayActionSheet("Opciones", null, "Cancelar", arrayOpcioonActionSheet);
            switch (opcionSelected)
            {
                case "Chat":
                    await Navigation.PushAsync(new IncidenteChatPage(_vm.Incidente.IdIncidente));
                    break;
                default:
                    break;
            }
        }

        private async void Chat_OnClicked(object sender, EventArgs e)
        {
		    // Resets any text set from ChatText before navigating, until the view model raises
		    // ChatText again.
		    chatButton.Text = "Chat";
			await Navigation.PushAsync(new IncidenteChatPage(_vm.Incidente.IdIncidente));
        }

        private void CalificarButton_OnClicked(object sender, EventArgs e)
        {
            _vm.GuardarCalificacion();
        }
    }
}
