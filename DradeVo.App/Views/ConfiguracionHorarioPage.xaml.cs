/*
 * Code-behind for a page that sets which weekdays are worked for the record whose id is passed in.
 * The constructor hides the navigation bar, builds the XAML, then creates an AddHorarioViewModel
 * from the page's Navigation and that id and binds to it. Each day's switch handler writes the
 * toggled value into two places on that view model.
 */
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using DradeVo.App.Controls;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfiguracionHorarioPage : ContentPage
    {
       
        /// <summary>
        /// Assigned in the constructor and read by every toggle handler below.
        /// </summary>
        AddHorarioViewModel _vm;
       
        bool message = false;
        int _idTipoRegistroPersonal = 0;
        public ConfiguracionHorarioPage(long idRegistro)
        {
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            _vm = new AddHorarioViewModel(Navigation, idRegistro);
            _vm.PropertyChanged += VmOnPropertyChanged;
            // Set last, so XAML bindings resolve against the view model after its PropertyChanged
            // handler is attached.
            this.BindingContext = _vm;
        }

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// e.Value is the switch's new state. It is written to Persona.TrabajoLunes and to
        /// WorkLunes, so the two stay equal. The six handlers that follow repeat this for their own
        /// day.
        /// </summary>
        private void SwitchTrabajoLunes_OnToggled(object sender, ToggledEventArgs e)
        {
            _vm.Persona.TrabajoLunes = e.Value;
            _vm.WorkLunes = e.Value;
        }

        private void SwitchTrabajoMartes_OnToggled(object sender, ToggledEventArgs e)
        {
            _vm.Persona.TrabajoMartes = e.Value;
            _vm.WorkMartes = e.Value;
        }

        private void SwitchTrabajoMiercoles_OnToggled(object sender, ToggledEventArgs e)
        {
            _vm.Persona.TrabajoMiercoles = e.Value;
            _vm.WorkMiercoles = e.Value;
        }

        private void SwitchTrabajoJueves_OnToggled(object sender, ToggledEventArgs e)
        {
            _vm.Persona.TrabajoJueves = e.Value;
            _vm.WorkJueves = e.Value;
        }

        private void SwitchTrabajoViernes_OnToggled(object sender, ToggledEventArgs e)
        {
            _vm.Persona.TrabajoViernes = e.Value;
            _vm.WorkViernes = e.Value;
        }

        private void SwitchTrabajoSabado_OnToggled(object sender, ToggledEventArgs e)
        {
            _vm.Persona.TrabajoSabado = e.Value;
            _vm.WorkSabado = e.Value;
        }

        private void SwitchTrabajoDomingo_OnToggled(object sender, ToggledEventArgs e)
        {
            _vm.Persona.TrabajoDomingo = e.Value;
            _vm.WorkDomingo = e.Value;
        }
    }
}
