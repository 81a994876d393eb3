/*
 * Binds the hardware screen to a view model and treats each selection as a toggle: picking an item
 * flips its state, calls Registro, then clears the selection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HardwarePage : ContentPage
    {
        private HardwareViewModel vm;

        public HardwarePage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            vm = new HardwareViewModel();
            // Subscribing before BindingContext is set means selection changes made through
            // bindings are not missed.
            vm.PropertyChanged += VmPropertyChanged;
            BindingContext = vm;
        }

        private void VmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HardwareSeleccionado")
            {
                if (vm.HardwareSeleccionado != null)
                {
                    var entity = vm.Hardware.FirstOrDefault(x =>
                        x.IdHardware == vm.HardwareSeleccionado.IdHardware);
                    entity.Estado = !entity.Estado;
                    vm.Registro();
                    // Clearing the selection lets the same item be picked again, and the null
                    // check above keeps this reset from toggling anything.
                    vm.HardwareSeleccionado = null;
                }
            }
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
        }
    }
}
