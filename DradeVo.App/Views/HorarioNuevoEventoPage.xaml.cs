/*
 * A Xamarin.Forms page, shown without a navigation bar, that binds to a
 * HorarioNuevoEventoViewModel. It asks the view model to search each time a date is picked, and
 * pops itself off the navigation stack when the view model sets Close or the button is clicked.
 */
using System; 
using DradeVo.App.ViewModel; 
using Xamarin.Forms; 
using Xamarin.Forms.Xaml; 

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HorarioNuevoEventoPage : ContentPage
    {
        private HorarioNuevoEventoViewModel _vm; 
        public HorarioNuevoEventoPage() : this(new HorarioNuevoEventoViewModel(0,1,""))
        { 
        } 
         public HorarioNuevoEventoPage(HorarioNuevoEventoViewModel viewModel)
        {
             NavigationPage.SetHasNavigationBar(this,false);
            // InitializeComponent must run before DpFechaEvento is used, because the controls
            // named in the XAML are assigned there.
            InitializeComponent();
             _vm = viewModel;
             BindingContext = _vm;
              DpFechaEvento.Date = DateTime.Today;
             // Today is both the starting date and the earliest allowed date, so no past date can
             // be chosen.
             DpFechaEvento.MinimumDate = DateTime.Today;
             _vm.PropertyChanged+= VmOnPropertyChanged;
        }

        private void VmOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Reacts only when Close changes to true; a change back to false is ignored.
            if (propertyChangedEventArgs.PropertyName == "Close" && _vm.Close)
            {
                // PopAsync is not awaited, so the handler returns before navigation finishes.
                Navigation.PopAsync(); 
                
            }
        } 
        
        private void DatePicker_OnDateSelected(object sender, DateChangedEventArgs e)
        {
            _vm.Buscar(DpFechaEvento.Date); 
            
        } 
         
        private void Button_OnClicked(object sender, EventArgs e)
        {
             // Closes the page without consulting the view model.
             Navigation.PopAsync();
        }
    }
} 
