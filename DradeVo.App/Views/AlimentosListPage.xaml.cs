/*
 * Shows a restaurant's foods as a grouped list with a strip of menu buttons that jump to each
 * group. The constructor builds the view model for the given restaurant id and listens for its
 * property changes. When "Menu" changes, the strip is rebuilt with one button per menu, and each
 * button's ClassId holds that menu's id. Tapping a button highlights it and scrolls the list to
 * its group, and tapping a food opens its detail page.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlimentosListPage : ContentPage
    {
        private AlimentosListViewModel _vm;
        /// <summary>
        /// Checked and then reset in CarouselView_OnPositionSelected, where a true value skips one
        /// scroll.
        /// </summary>
        private bool Scrolled = false;
        bool IsSelected = false;

        public AlimentosListPage(int idRestaurante)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            _vm = new AlimentosListViewModel(idRestaurante);
            _vm.PropertyChanged += VmOnPropertyChanged;
            BindingContext = _vm;
        }

        private void BotonOnClicked(object sender, EventArgs eventArgs)
        {
            Button boton = sender as Button;

            foreach (View item in Carusel.Children)
            {
                // Buttons are matched by ClassId, so only the tapped one keeps its highlight and
                // the rest go transparent.
                if (item.ClassId != boton.ClassId)
                    item.BackgroundColor = Color.Transparent;
            }

            boton.BackgroundColor = Color.Gainsboro;

            // ScrollTo gets the group whose IdMenu equals the button's ClassId and that group's
            // first food; for example, ClassId "3" scrolls to the start of the group with IdMenu
            // 3.
            LvComida.ScrollTo(_vm.Alimentos.FirstOrDefault(x=>x.IdMenu == int.Parse(boton.ClassId)).Alimentos[0], _vm.Alimentos.FirstOrDefault(x => x.IdMenu == int.Parse(boton.ClassId)),
                ScrollToPosition.Start, true);
        }

        private void VmOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Menu")
            {
                // Clearing first keeps buttons from piling up each time "Menu" is raised again.
                Carusel.Children.Clear();

                foreach (var Menu in _vm.Menu)
                {
                    Button boton = new Button();
                    boton.Text = Menu.Title;
                    boton.ClassId = Menu.Id.ToString();
                    boton.FontSize = 15;
                    boton.Clicked += BotonOnClicked;
                    boton.CornerRadius = 1;
                    boton.BackgroundColor = Color.Transparent;
                    Carusel.Children.Add(boton);
                    
                }
            }
        }

        private void CarouselView_OnPositionSelected(object sender, SelectedPositionChangedEventArgs e)
        {
            if (Scrolled == false)
            {
                // The selected position is used as an index into the groups, so position 0 scrolls
                // to the first food of the first group.
                LvComida.ScrollTo(_vm.Alimentos[int.Parse(e.SelectedPosition.ToString())].Alimentos[0], _vm.Alimentos[int.Parse(e.SelectedPosition.ToString())],
                    ScrollToPosition.Start, true);

                IsSelected = true;
            }

            Scrolled = false;
        }

        private void LvComida_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IsSelected = false;
        }

        private void LvComida_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Only taps on Alimentos items navigate; any other item is ignored.
            var Alimento = e.Item as Alimentos;
            if (Alimento != null)
                Navigation.PushAsync(new AlimentoDetailPage(Alimento.IdAlimento));
        }
    }
}
