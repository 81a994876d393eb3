/*
 * Shows one questionnaire question and its answer options through a ReactivosViewModel built from
 * the constructor arguments, and lets the user toggle options by tapping them. The page pops
 * itself once the view model raises a change for Close while Close is true. Buttons carry a media
 * URL in CommandParameter and tappable stack layouts carry one in ClassId; a non-blank URL opens
 * an image, video or PDF page on the navigation stack.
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
    public partial class ReactivosListPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and also used as the BindingContext, so the list and the
        /// handlers below work on the same instance.
        /// </summary>
        private ReactivosViewModel _vm;
        public event EventHandler OnContesto;

        public ReactivosListPage(int idPreguntaCuestionario,string pregunta,string urlImagen,string urlDocumento,string urlSonido,string urlVideo)
        {
            // Hides the navigation bar for this page; back navigation here comes from PopAsync in
            // ViewModelOnPropertyChanged.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            _vm = new ReactivosViewModel(idPreguntaCuestionario,pregunta,urlImagen,urlDocumento,urlSonido,urlVideo);
            _vm.PropertyChanged += ViewModelOnPropertyChanged;
            BindingContext = _vm;
        }

        private async void LvPreguntaElements_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
         
            // The list items must be Reactivos entities; another item type makes this cast throw.
            var item = (DradeVo.App.Entities.Reactivos) e.Item;
            if (item != null)
            {
                // Toggles the entry in ReactivosP that has the tapped IdReactivo; if no entry
                // matches, the tap changes nothing.
                var obj = _vm.ReactivosP.FirstOrDefault(x => x.IdReactivo == item.IdReactivo);
                if (obj != null) {
                    obj.Selected = !obj.Selected;
                }                    
            }           
        }

        private async void ViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Checks both the property name and its current value, so setting Close to false does
            // not pop the page.
            if (e.PropertyName == "Close" && _vm.Close)
            {
                await Navigation.PopAsync();               
            }
        }
        private async void ButtonImageClicked(object sender, EventArgs e)
        {
            // A blank URL leaves the page as it is.
            var imagenUrl = ((Button)sender).CommandParameter.ToString();
            if (!string.IsNullOrWhiteSpace(imagenUrl))
            {
                var ip = new ImagenPage(imagenUrl);
                await Navigation.PushAsync(ip);
            }

        }
        private async void ButtonMediaClickedAsync(object sender, EventArgs e)
        {
            var mediaUrl = ((Button)sender).CommandParameter.ToString();
            if (!string.IsNullOrWhiteSpace(mediaUrl))
            {
                var mp = new VideoPage(mediaUrl);
                await Navigation.PushAsync(mp);
            }

        }
        private async void ButtonDocumentoClicked(object sender, EventArgs e)
        {          
            var lblPdf= ((Button)sender);

            // Same blank check as the image and video buttons, then opens the URL in a PdfPage.
            if (!string.IsNullOrWhiteSpace(lblPdf.CommandParameter.ToString() ))
            {
                var urlFile = lblPdf.CommandParameter.ToString();

                await Navigation.PushAsync(new PdfPage(urlFile));
            }
        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            var lblPdf = (StackLayout)sender;


            // For tapped layouts the URL comes from ClassId instead of CommandParameter, and then
            // takes the same path as ButtonDocumentoClicked.
            if (!string.IsNullOrWhiteSpace(lblPdf.ClassId.ToString()))
            {
                var urlFile = lblPdf.ClassId.ToString(); 

                await Navigation.PushAsync(new PdfPage(urlFile));
            }
        }

        private async void TapGestureRecognizer_Imagen(object sender, EventArgs e)
        {
            var imagenUrl = ((Xamarin.Forms.StackLayout)sender).ClassId.ToString();
            if (!string.IsNullOrWhiteSpace(imagenUrl))
            {
                var ip = new ImagenPage(imagenUrl);
                await Navigation.PushAsync(ip);
            }
        }

        private async void TapGestureRecognizer_Video(object sender, EventArgs e)
        {
            // Same as ButtonMediaClickedAsync, but it reads the URL from the layout's ClassId.
            var mediaUrl =((Xamarin.Forms.StackLayout)sender).ClassId.ToString();
            if (!string.IsNullOrWhiteSpace(mediaUrl))
            {
                var vp = new VideoPage(mediaUrl);
                await Navigation.PushAsync(vp);
            }
        }
    }
}
