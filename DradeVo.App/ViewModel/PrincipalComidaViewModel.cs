/*
 * Builds a three-entry navigation menu plus a cart badge. The constructor only creates an empty
 * Pantallas collection, so the view must call Buscar. Buscar clears the collection and adds one
 * entry each for CategoriasPage, RestaurantesListPage and MisPedidosPage, with names and
 * descriptions read from the AppResources resource set in the current Plugin.Multilingual culture.
 * It then asks PedidoModel for a number and turns it into CarritoBadge and HasCartItems. The
 * inherited IsLoading flag keeps a second Buscar call from running while one is still awaiting.
 */
using DradeVo.App.Entities;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Multilingual;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Views;

namespace DradeVo.App.ViewModel
{
    class PrincipalComidaViewModel : VellaroViewModelBase
    {
        #region Propiedades

        /// <summary>
        /// Menu entries in insertion order; each carries the page type to open, an image name and
        /// localized text.
        /// </summary>
        private ObservableCollection<PantallasPrincipales> _pantallas;

        /// <summary>
        /// Sets and gets the Pantallas property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<PantallasPrincipales> Pantallas
        {
            get
            {
                return _pantallas;
            }

            set
            {
                _pantallas = value;
                RaisePropertyChanged("Pantallas");
            }
        }


        /// <summary>
        /// Holds the entry the view selects; Buscar does not reset it when the list is rebuilt.
        /// </summary>
        private PantallasPrincipales _pantallaSeleccionada;

        /// <summary>
        /// Sets and gets the PantallaSeleccionada property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PantallasPrincipales PantallaSeleccionada
        {
            get
            {
                return _pantallaSeleccionada;
            }

            set
            {
                _pantallaSeleccionada = value;
                RaisePropertyChanged("PantallaSeleccionada");
            }
        }

        /// <summary>
        /// Text form of the number from PedidoModel, so 3 becomes "3"; left unchanged when the
        /// request reports an error.
        /// </summary>
        private string _carritoBadge;

        /// <summary>
        /// Sets and gets the CarritoBadge property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string CarritoBadge
        {
            get
            {
                return _carritoBadge;
            }

            set
            {
                _carritoBadge = value;
                RaisePropertyChanged("CarritoBadge");
            }
        }

        /// <summary>
        /// True only when that number is above zero; zero or a negative value sets it false, and a
        /// failed request leaves the previous value.
        /// </summary>
        private bool _hasCartItems;

        /// <summary>
        /// Sets and gets the HasCartItems property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool HasCartItems
        {
            get
            {
                return _hasCartItems;
            }

            set
            {
                _hasCartItems = value;
                RaisePropertyChanged("HasCartItems");
            }
        }

        #endregion
        /// <summary>
        /// No loading happens here; Pantallas stays empty and the badge unset until Buscar is
        /// called.
        /// </summary>
        public PrincipalComidaViewModel()
        {
            Pantallas = new ObservableCollection<PantallasPrincipales>();
         
        }

        public async Task Buscar()
        {

            // Lookups use the AppResources resource set from the assembly that defines
            // TranslateExtension; GetString returns null for a key the resources do not contain.
            ResourceManager Translator = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            if (!IsLoading)
            {
                IsLoading = true;
                // Clearing the existing collection instead of replacing it keeps the same bound
                // instance and prevents duplicate entries on repeated calls.
                Pantallas.Clear();
              
                Pantallas.Add(new PantallasPrincipales()
                {
                    Icon = "categorias_comida_temp.jpg",
                    PageType = typeof(CategoriasPage),
                    Name = Translator.GetString("Categorias", ci),
                    Description = Translator.GetString("CategoriasDeRestaurantes", ci)
                });
            
                Pantallas.Add(new PantallasPrincipales()
                {
                    Icon = "restaurantes_temp.jpg",
                    PageType = typeof(RestaurantesListPage),
                    Name = Translator.GetString("Restaurantes", ci),
                    Description = Translator.GetString("ListaDeRestaurantes", ci)
                });
                
                Pantallas.Add(new PantallasPrincipales()
                {
                    Icon = "pedidos_temp.jpg",
                    PageType = typeof(MisPedidosPage),
                    Name = Translator.GetString("MisPedidos", ci),
                    Description = Translator.GetString("ListaDePedidos", ci)
                });

                #region--Recupera cantidad de productos en carrito--

                // The menu is already filled before this request, so the three entries still
                // appear when the count request fails.
                var model = new PedidoModel();

                var result = await model.GetAsync();

                // On error an alert is awaited, and CarritoBadge and HasCartItems keep whatever
                // values they had before.
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    CarritoBadge = result.Result.ToString();

                    if (result.Result > 0)
                        HasCartItems = true;
                    else
                        HasCartItems = false;
                }
                #endregion

                // Reset only after both the menu and the count have been handled, so a call
                // arriving during the await above is ignored.
                IsLoading = false;
            }
        }
    }
}
