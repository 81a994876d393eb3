/*
 * Builds the page where the user enters an incident, with a NuevoVicioViewModel as its binding
 * context. The page closes itself when that view model raises a change for a property named
 * "Close". Tapping the incident image or the camera element opens a localized action sheet that
 * asks the view model to take or pick a picture. Tapping a field label moves focus to its matching
 * picker or entry.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NuevoVicioOcultoPage : ContentPage
	{
		/// <summary>
		/// Created once in the constructor; it is both the binding context and the target of the
		/// photo calls.
		/// </summary>
		private NuevoVicioViewModel _vm;

		public NuevoVicioOcultoPage()
		{
			// The culture is read once here, so the action sheet texts stay in the culture that
			// was current when the page was built.
			ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
			var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
			NavigationPage.SetHasNavigationBar(this, false);
			_vm = new NuevoVicioViewModel();
			_vm.PropertyChanged += VmOnPropertyChanged;
			BindingContext = _vm;
			// This call must run before the gesture setup below, because it assigns
			// ImagenIncidente, Camara and the labels from the XAML, and they are null until then.
			InitializeComponent();

			ImagenIncidente.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
			{
				string[] botones = { resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci) };
				var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), botones);

				// The choice is matched by comparing the returned button text with the same
				// localized strings, so cancelling or dismissing the sheet runs neither branch.
				if (action == resmgr.GetString("Cámara", ci))
				{
					_vm.TakePicture();
				}
				if (action == resmgr.GetString("Galería", ci))
				{
					_vm.PickPicture();
				}
			}));
			Camara.GestureRecognizers.Add(new TapGestureRecognizer(async view =>
			{
				string[] botones = { resmgr.GetString("Cámara", ci), resmgr.GetString("Galería", ci) };
				var action = await DisplayActionSheet(resmgr.GetString("AgregarFoto", ci), null, resmgr.GetString("CancelarMin", ci), botones);

				if (action == resmgr.GetString("Cámara", ci))
				{
					_vm.TakePicture();
				}
				if (action == resmgr.GetString("Galería", ci))
				{
					_vm.PickPicture();
				}
			}));
			var gestureLabelZona = new TapGestureRecognizer();
			gestureLabelZona.Tapped += (s, e) =>
			{
				ZonasPicker.Focus();
			};
			var gestureLabelArea = new TapGestureRecognizer();
			gestureLabelArea.Tapped += (s, e) =>
			{
				AreasPicker.Focus();
			};
			var gestureLabelDescripcion = new TapGestureRecognizer();
			gestureLabelDescripcion.Tapped += (s, e) =>
			{
				EntryDescripcion.Focus();
			};
			LabelZona.GestureRecognizers.Add(gestureLabelZona);
			LabelArea.GestureRecognizers.Add(gestureLabelArea);
			LabelDescripcion.GestureRecognizers.Add(gestureLabelDescripcion);
		}

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only the property name is checked, and the pop is not awaited.
            if (propertyChangedEventArgs.PropertyName == "Close")
            {
                Navigation.PopAsync();
            }
        }
    }
}
