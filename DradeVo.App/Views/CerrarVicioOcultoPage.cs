/*
 * Shows a page with no navigation bar, bound to a view model built from the given incident, and
 * raises OnClose when that view model reports a change to Completado or Cancelado, first noting
 * which one it was.
 */
using System;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CerrarVicioOcultoPage : ContentPage
    {
        public event EventHandler OnClose;
        private CerrarVicioOcultoViewModel _vm;

        /// <summary>
        /// Stays false after a cancel, so OnClose handlers can read it to tell completion from
        /// cancellation.
        /// </summary>
        public bool Completado;

        public CerrarVicioOcultoPage(IncidenteVicioOculto incidente)
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            Completado = false;

            _vm = new CerrarVicioOcultoViewModel(incidente);
            _vm.PropertyChanged += ViewModel_PropertyChanged;
            this.BindingContext = _vm;
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CerrarVicioOcultoViewModel.Completado) || e.PropertyName == nameof(CerrarVicioOcultoViewModel.Cancelado))
            {
                // Set before OnClose fires so that handlers already see true.
                if (e.PropertyName == nameof(CerrarVicioOcultoViewModel.Completado)) Completado = true;
                OnClose?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
