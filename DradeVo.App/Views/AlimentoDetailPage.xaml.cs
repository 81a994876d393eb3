/*
 * Drives the item-detail screen. The view model loads the item and its option groups, and the
 * handlers here enforce the selection rules and keep the cart button's price current. Each change
 * to a selection or to Number recomputes the same total, which is the unit price plus the price of
 * each selected option, multiplied by Number. That total is written both to _vm.PrecioTotal and to
 * the button. Adding to the cart goes ahead only when every group marked Obligatorio has a
 * selection.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using System.Linq;
using DradeVo.App.Views.Common;
using System;
using System.Reflection;
using System.Resources;
using GalaSoft.MvvmLight;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using Xamarin.Essentials;

namespace DradeVo.App.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AlimentoDetailPage : ContentPage {

		readonly AlimentoDetailViewModel _vm;
		/// <summary>
		/// Quantity from the number selector; it starts at 1, so the total equals a single unit
		/// until the selector changes it.
		/// </summary>
		public int Number = 1;

		public AlimentoDetailPage(long idAlimento, long idDetallePedido = 0) {
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
			_vm = new AlimentoDetailViewModel(idAlimento,idDetallePedido);
			_vm.PropertyChanged += VmOnPropertyChanged;
			BindingContext = _vm;

		}

		void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// The button first shows the bare unit price, before any options or quantity are
			// applied.
			if(e.PropertyName == "Alimento") {
				BtnCarrito.SecondText = _vm.Alimento.PrecioUnitario.ToString("C");
			}
			if(e.PropertyName == "Close") {
				Navigation.PopAsync();
			}
		}

		/// <summary>
		/// For options in FaseLista 0 or 2 with IdTipo 1, a tap flips the option and clears every
		/// other option in the group with the same IdComplemento, so at most one option in that
		/// group stays selected.
		/// </summary>
		void LvComplementos_OnItemTapped(object sender, ItemTappedEventArgs e) {
			var complemento = e.Item as Complementos;
			if(complemento!=null) {
				if(complemento.FaseLista == 2 || complemento.FaseLista == 0) {
					if(complemento.IdTipo == 1) {
						complemento.Selected = !complemento.Selected;
						foreach(var complementos in _vm.Complementos.FirstOrDefault(x=>x.IdComplemento==complemento.IdComplemento).Where(x=>!ReferenceEquals(x, complemento))) {
							complementos.Selected = false;
						}
					}
				}
			}

		}


		void CustomRadioButton_OnClicked(object sender, EventArgs e) {
			var complemento = sender as Complementos;
			if(complemento != null) {
				if(complemento.IdTipo == 1) { 
					foreach ( var OtroComplemento in _vm.Complementos.FirstOrDefault(x => x.IdComplemento == complemento.IdComplemento).ToList().Where(x => !ReferenceEquals(x, complemento))) {
						OtroComplemento.Selected = false;
					}
				}
			}
			// Example: a unit price of 50 with selected options of 10 and 5 and Number 2 gives (50
			// + 10 + 5) × 2 = 130, formatted as currency in the current culture.
			decimal totalPrecio = _vm.Alimento.PrecioUnitario;
			foreach(var complementos in _vm.Complementos) {
				foreach(var complemento2 in complementos) {
					if(complemento2.Selected) {
						totalPrecio += complemento2.PrecioUnitario;
					}
				}
			}
			totalPrecio = totalPrecio * Number;
			_vm.PrecioTotal = totalPrecio;
			BtnCarrito.SecondText = totalPrecio.ToString("C");
		}

		void CustomCheckBox_OnClicked(object sender, EventArgs e) {
			var complemento = sender as Complementos;
			if(complemento != null) {
				if(complemento.IdTipo == 2) {
					var comple = _vm.Complementos.FirstOrDefault(x => x.IdComplemento == complemento.IdComplemento);
					// Caps multi-choice groups. For example, with Cantidad 2 and two options
					// already chosen, a third click makes the count 3, which exceeds 2, so that
					// option is deselected again.
					if(comple.Cantidad<comple.Complementos.Count(x=>x.Selected)) {
						complemento.Selected = false;
					}
				}
			}
			decimal totalPrecio = _vm.Alimento.PrecioUnitario;
			foreach(var complementos in _vm.Complementos) {
				foreach(var complemento2 in complementos) {
					if(complemento2.Selected) {
						totalPrecio += complemento2.PrecioUnitario;
					}
				}
			}
			totalPrecio = totalPrecio * Number;
			_vm.PrecioTotal = totalPrecio;
			BtnCarrito.SecondText = totalPrecio.ToString("C");
		}


		void NumberSelector_OnNumberChanged(object sender, EventArgs eventArgs) {
			var args = eventArgs as NumberEventArgs;
			Number = args.Number;

			decimal totalPrecio = _vm.Alimento.PrecioUnitario;
			foreach(var complementos in _vm.Complementos) {
				foreach(var complemento in complementos) {
					if(complemento.Selected) {
						totalPrecio += complemento.PrecioUnitario;
					}
				}
			}
			totalPrecio = totalPrecio * Number;
			_vm.PrecioTotal = totalPrecio;
			BtnCarrito.SecondText = totalPrecio.ToString("C");
			BtnCarrito.Text = string.Format("Agregar {0} al carrito.", Number);
			// Keeps _vm.Cantidad equal to the selector's value.
			_vm.Cantidad = Number;
		}

		async void BtnCarrito_OnClicked(object sender, EventArgs e) {
			var _resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
			var culture = CrossMultilingual.Current.CurrentCultureInfo;
			bool valido = true;
			// A single Obligatorio group with no selected option is enough to block the add; the
			// loop still checks every group.
			foreach(var complementos in _vm.Complementos) {
				if(complementos.Obligatorio) {
					if(!complementos.Complementos.Any(x => x.Selected)) {
						valido = false;
					}
				}
			}
			if(valido) {
				_vm.AgregarAlCarrito();
			} else {
				// The warning text comes from the app's resource strings for the current culture.
				await DisplayAlert("Info", _resmgr.GetString("NoHaSeleccionadoTodosLosComplementosNecesarios", culture), "OK");
			}
		}

		void TapGestureRecognizer_OnTapped(object sender, EventArgs e) {
			DisplayAlert("Correcto", "Removiendo", "OK");
		}
	}
}
