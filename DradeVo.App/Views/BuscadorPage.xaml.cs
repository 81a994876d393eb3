/*
 * Fills a search object held by the view model from pickers and date pickers, checks the required
 * fields, and opens a result list with that object. The constructor creates the view model before
 * InitializeComponent, sets both date pickers to today, loads the picker choices and binds the
 * page to the view model. The picker handlers write each selection into the view model's Busqueda
 * object. The search button shows a localized error for the first missing field and stops; if none
 * is missing, it pushes the list page.
 */
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Plugin.Multilingual;
using System;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuscadorPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and shared by the bindings and every handler; its
        /// Busqueda object gathers the criteria that the search button hands on to the list page.
        /// </summary>
        BuscadorViewModel _vm;

        public BuscadorPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            _vm = new BuscadorViewModel();
            InitializeComponent();

            // Both date pickers start at today's date instead of the control's default.
            DpFecha.Date = DateTime.Today;
            DpFecha2.Date = DateTime.Today;
            
            AccesoPicker.Items.Add("Manual");
            AccesoPicker.Items.Add("QR");
            AccesoPicker.Items.Add("Huella Digital");
            AccesoPicker.Items.Add("Tag");

            BindingContext = _vm;

            ColorPicker.Items.Add("Blanco");
            ColorPicker.Items.Add("Negro");
            ColorPicker.Items.Add("Plata");
            ColorPicker.Items.Add("Gris");
            ColorPicker.Items.Add("Azul");
            ColorPicker.Items.Add("Rojo");
            ColorPicker.Items.Add("Amarillo");
            ColorPicker.Items.Add("Verde");
            ColorPicker.Items.Add("Rosa");
            ColorPicker.Items.Add("Morado");
            ColorPicker.Items.Add("Arena");
            ColorPicker.Items.Add("Café");
            ColorPicker.Items.Add("Otro");
        }
        private void SearchBarPersonas_TextChanged(object sender, TextChangedEventArgs e)
        {
           // Each text change passes the current search bar text to the view model's resident
           // search.
           _vm.BuscarResidente(SearchBarResidente.Text);
        }
        private void AccesoPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The label is read back by index and then mapped to an access id, so each case string
            // must match a label added in the constructor exactly. A label with no matching case
            // leaves IdAcceso unchanged.
            string selectedCity = AccesoPicker.Items[AccesoPicker.SelectedIndex];

            switch (selectedCity)
            {
                case "Manual":
                    _vm.Busqueda.IdAcceso = 69;
                    break;
                case "QR":
                    _vm.Busqueda.IdAcceso = 70;
                    break;
                case "Huella Digital":
                    _vm.Busqueda.IdAcceso = 71;
                    break;
                case "Tag":
                    _vm.Busqueda.IdAcceso = 72;
                    break;
            }

        }
        private void ColoresPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedCity = ColorPicker.Items[ColorPicker.SelectedIndex];

            // The label text itself is stored as the color; choosing index 2 stores "Plata".
            _vm.Busqueda.Color = selectedCity;

         
        }
        private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {

        }
        async void GradientButton_Clicked(object sender, EventArgs e)
        {
            // Error texts come from the AppResources resource set in the assembly that holds
            // TranslateExtension, looked up for the culture currently chosen through
            // CrossMultilingual.
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            // The checks run in a fixed order and only the first missing field is reported; each
            // failed check returns before the page navigates.
            if (_vm.Busqueda.FechaEntrada == null)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("IngreseLaFechaeDeInicio", ci), "OK");
                return;
            }

            if (_vm.Busqueda.FechaSalida == null)
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("IngreseLaFechaFinal", ci), "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(_vm.Busqueda.PersonaVisita))
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("IngreseElNombreDelVisitante", ci), "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(_vm.Busqueda.Tarjeton))
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("IngreseElNombreDeElTarjeton", ci), "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(_vm.Busqueda.Placa))
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("IngreseElNombreDeLaPlaca", ci), "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(_vm.Busqueda.Marca))
            {
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Error", ci), resmgr.GetString("IngreseElNombreDeLaMarca", ci), "OK");
                return;
            }

            ((NavigationPage)this.Parent).PushAsync(new ListaBuscadorPage(_vm.Busqueda));
        }
    }
}
