/*
 * Page with a date picker that starts at today; each date the user selects is passed to the view
 * model's Buscar, and that view model is also the page's binding context.
 */
using DradeVo.App.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HorarioAreaPage : ContentPage
    {
        HorarioAreaViewModel _vm;

        public HorarioAreaPage() : this(new HorarioAreaViewModel(1, 30))
        {
        }

        public HorarioAreaPage(HorarioAreaViewModel viewModel)
        {
            NavigationPage.SetHasNavigationBar(this, false);
           
            _vm = viewModel;
            // DpFecha is only created here, so setting its date must come after this call.
            InitializeComponent();
            BindingContext = _vm;
            DpFecha.Date = DateTime.Today;
            
        }

        void DpFecha_OnDateSelected(object sender, DateChangedEventArgs e)
        {
            _vm.Buscar(DpFecha.Date);
        }
    }
}
