/*
 * Shows one area from AreaViewModel and sends its buttons to other pages. When the view model
 * announces Menus, a card with the menu name and a localized button is added to StakMenus for each
 * menu that has a link. That button opens the link in WebViewPage, and PDF links are passed
 * through an embedded document viewer. The itinerary, booking and documents buttons each push
 * their page only if no page of that type is already on the navigation or modal stack, so repeated
 * taps do not open duplicates.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Common;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreaPage : ContentPage
    {
        private readonly AreaViewModel _vm;
        /// <summary>
        /// Parameterless form; it builds its own view model with 1 as the argument.
        /// </summary>
        public AreaPage() :this(new AreaViewModel(1))
        {
        }

        public AreaPage(AreaViewModel viewModel)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            _vm=viewModel;
            InitializeComponent();

            _vm.PropertyChanged += VmOnPropertyChanged;

            BindingContext = _vm;

            var tapGestureRecognizer = new TapGestureRecognizer();
            // _vm.Area is read at tap time, so it must be loaded before the header is tapped.
            tapGestureRecognizer.Tapped += async (s,e) => 
            {
               await Navigation.PushAsync(new ImagenPage(_vm.Area.Imagen));
            };
            headers.GestureRecognizers.Add(tapGestureRecognizer);
        }


        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Menus")
            {
                // Menus with a blank or whitespace-only Url get no card. Each Menus notification
                // appends cards, and StakMenus is not cleared first.
                foreach (Menus menu in _vm.Menus)
                {
                    if (!string.IsNullOrWhiteSpace(menu.Url))
                    {
                        // The button text is looked up in the language that is active when the
                        // cards are built.
                        ResourceManager resourceMen= new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);

                        CultureInfo cultureInfo = CrossMultilingual.Current.CurrentCultureInfo; 

                        var stackLay = new StackLayout()
                        {
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.FillAndExpand

                        };

                        var labelInfo = new Label()
                        {
                            Text = menu.Nombre,
                            FontSize = 14,
                            TextColor = Color.FromHex("#003865"),
                            FontAttributes = FontAttributes.Bold
                        };
                        stackLay.Children.Add(labelInfo);

                        var btnVerMenu = new GradientButtonSec()
                        {
                            Text = resourceMen.GetString("VERMENU", cultureInfo),
                            Margin = new Thickness(10, 5, 10, 10),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.EndAndExpand

                        };
                        // Since C# 5, foreach gives each iteration its own menu variable, so every
                        // button opens the link of its own menu.
                        btnVerMenu.Clicked += (o, args) =>
                        {
                            var url = menu.Url;
                            // The extension check ignores case, so "Carta.PDF" matches as well.
                            if (url.ToLower().EndsWith(".pdf"))
                            {
                                url="https://docs.google.com/gview?embedded=true&url=" +url;
                            }


                            Navigation.PushAsync(new WebViewPage(menu.Nombre, url, true));
                        };
                        
                        
                        stackLay.Children.Add(btnVerMenu);

                        StakMenus.Children.Add(stackLay);
                    }
                    
                }
            }
        }

        async void ItinerarioButton_OnClicked(object sender, EventArgs e)
        {
            // The page and its view model are built on every tap, even when the push is skipped.
            var horarioAreaPage= new HorarioAreaPage(new HorarioAreaViewModel(_vm.IdArea, _vm.Area.TiempoMinReservacion));
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(HorarioAreaPage)) && 
                !Navigation.ModalStack.Any(x => x.GetType() == typeof(HorarioAreaPage)))
            {
                await Navigation.PushAsync(horarioAreaPage);
            }
            
        }

        void MapaButton_OnClicked(object sender, EventArgs e)
        {
            // Both coordinates are written with the invariant culture, so the decimal mark is
            // always a dot; a culture that uses a comma would otherwise turn 19.43 into 19,43 and
            // blur the separator between latitude and longitude. A null coordinate prints as
            // nothing.
            decimal? lat = _vm.Area.Latitud;
            decimal? lon = _vm.Area.Longitud;

            // Only Android and iOS open a map; on any other platform the button does nothing.
            switch (Device.OS)
            {
                case TargetPlatform.Android:
                    Device.OpenUri(new System.Uri($"http://maps.google.com/?daddr={lat?.ToString(CultureInfo.InvariantCulture)},{lon?.ToString(CultureInfo.InvariantCulture)}"));
                    break;
                
                case TargetPlatform.iOS:
                    Device.OpenUri(new System.Uri($"http://maps.apple.com/?daddr={lat?.ToString(CultureInfo.InvariantCulture)},{lon?.ToString(CultureInfo.InvariantCulture)}"));
                    break;
                
            }
        }

        async void BtnReservar_OnClicked(object sender, EventArgs e)
        {
            var newEventoPage= new NuevoEventoPage(_vm.Area.IdArea, _vm.Area.IdZona);
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(NuevoEventoPage)) && 
                !Navigation.ModalStack.Any(x => x.GetType() == typeof(NuevoEventoPage)))
            {
                await Navigation.PushAsync(newEventoPage);
            }
        }

        async void DocumentosButton_OnClicked(object sender, EventArgs e)
        {
            var areaDocumentos = new AreaDocumentos(_vm.Area.DocumentosArea);
            if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(AreaDocumentos)) && 
                !Navigation.ModalStack.Any(x => x.GetType() == typeof(AreaDocumentos)))
            {
                await Navigation.PushAsync(areaDocumentos);
            }
        }

        void BtnAbrirCuenta_OnClicked(object sender, EventArgs e)
        {
            _vm.AbrirCuenta();
        }
    }
}
