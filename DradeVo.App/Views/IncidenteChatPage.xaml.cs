/*
 * Code-behind for an incident chat screen that builds a view model for the given incident id and
 * binds to it. It then reacts to the view model's property changes and to list events. A change to
 * Envia scrolls the list to the newest message. Tapping a message opens its image or starts
 * downloading its attachment. Older messages are fetched when the list reaches its top or when the
 * first loaded message reappears. On iOS the send container is lifted while the input has focus.
 */
using DradeVo.App.Entities;
using DradeVo.App.Views.Common;
using Plugin.DownloadManager;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidenteChatPage : ContentPage
    {
        private DradeVo.App.ViewModel.IncidenteChatViewModel viewModel;
        /// <summary>
        /// Starts false, so the first time the first message appears (on initial load) nothing is
        /// fetched; only later appearances of it load another page.
        /// </summary>
        private bool CanLoadMore;

        public IncidenteChatPage(long idIncidente)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            viewModel = new DradeVo.App.ViewModel.IncidenteChatViewModel(idIncidente);
            viewModel.PropertyChanged += ViewModelOnPropertyChanged;
            BindingContext = viewModel;
        }

        private void ViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(viewModel.Envia))
            {
                if (viewModel.Mensajes.Count > 0)
                {
                    ListViewMensajes.ScrollTo(viewModel.Mensajes[viewModel.Mensajes.Count - 1], ScrollToPosition.End, true);
                }
            }
        }


        private void ListViewMensajes_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var mensaje = e.Item as IncidenteChat;

            if (mensaje != null)
            {
                // The image and attachment checks are independent, so a message with both flags
                // opens the image and also starts the download.
                if (mensaje.ShowImage)
                {
                    Navigation.PushAsync(new ImagenPage(mensaje.Imagen));
                }

                if (mensaje.ShowArchivo)
                {
                    var downloadManager = CrossDownloadManager.Current;
                    var file = downloadManager.CreateDownloadFile(mensaje.UrlAdjunto);
                    downloadManager.Start(file, true);
                }
            }
        }

        public async void Update(IncidenteChat mensaje)
        {
            // Only the message Id is passed on; as an async void method, callers cannot await its
            // completion.
            await viewModel.GetNuevosMensajes(mensaje.Id);
        }

        private async void ListViewMensajes_OnScrolled(object sender, ScrolledEventArgs e)
        {
            // A ScrollY of 0 means the list is scrolled to its very top.
            if (e.ScrollY == 0)
                await viewModel.BuscarMensajes();
        }

        private async void ListViewMensajes_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Paging stops once the current page index reaches the total page count.
            if (viewModel._pagina < viewModel._totalPages)
            {
                var mensaje = e.Item as IncidenteChat;
                if (mensaje != null)
                {
                    // Falls back to 0 when the list is empty, so only the first message in the
                    // collection triggers loading.
                    if (mensaje.Id == (viewModel.Mensajes.FirstOrDefault()?.Id ?? 0))
                    {
                        if (CanLoadMore)
                        {
                            await viewModel.BuscarMensajes();
                            // Scrolling back to the same message without animation after older
                            // items are added keeps the reader at the same place in the list.
                            ListViewMensajes.ScrollTo(mensaje, ScrollToPosition.Start, false);
                        }
                        else
                        {
                            CanLoadMore = true;
                        }
                    }
                }
            }
        }

        private void VisualElement_OnFocused(object sender, FocusEventArgs e)
        {
            if (e.IsFocused && Device.RuntimePlatform == Device.iOS)
            {
                // Adds a 50-unit bottom margin while focused; the unfocus handler resets it to
                // zero.
                ContainerSend.Margin = new Thickness(0,0,0,50);
            }

        }

        private void VisualElement_OnUnfocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ContainerSend.Margin = new Thickness(0,0,0,0);
            }
        }
    }
}
