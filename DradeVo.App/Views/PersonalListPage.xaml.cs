/*
 * Shows a list of personal records from a view model and opens an editor page for a new or tapped
 * record. Before pushing the editor, it subscribes to a message from the editor's view model. When
 * that message arrives, it unsubscribes, pops the editor and reloads the list. Opening is skipped
 * while an editor page is already on either stack.
 */
using System;
using System.Linq;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalListPage : ContentPage
    {
        PersonalListViewModel _vm;


        public PersonalListPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent ();
            _vm = new PersonalListViewModel();
            BindingContext = _vm;

    
        }

        async void GradientButton_OnClicked(object sender, EventArgs e)
        {
            // Both the navigation and modal stacks are checked so that a repeated tap cannot push
            // a second editor.
            if (!this.Navigation.NavigationStack.Any(x => x.GetType() == typeof(PersonalPage)))
            {
                if (!this.Navigation.ModalStack.Any(x => x.GetType() == typeof(PersonalPage)))
                {

                    // Unsubscribing inside the handler makes it fire once per opened editor, so
                    // repeated opens do not stack handlers.
                    MessagingCenter.Subscribe<PersonalViewModel>(this, "PersonalRegistrado", (model) =>
                    {
                        MessagingCenter.Unsubscribe<PersonalViewModel>(this, "PersonalRegistrado");

                       Navigation.PopAsync();
                        _vm.Buscar();
                    });
                    await Navigation.PushAsync(new PersonalPage());
                }

            }
        }


        async void ListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is RegistrosUser viewVisitante)
            {
                MessagingCenter.Subscribe<PersonalViewModel>(this, "PersonalEditado", (model) =>
                {
                    MessagingCenter.Unsubscribe<PersonalViewModel>(this, "PersonalEditado");

                   Navigation.PopAsync();
                    _vm.Buscar();
                });

                // Passing IdRegistro opens the editor on an existing record instead of a blank
                // one.
                var x = new PersonalPage(viewVisitante.IdRegistro);

                if (!Navigation.NavigationStack.Any(p => p.GetType() == typeof(PersonalPage)))
                {
                    if (!Navigation.ModalStack.Any(p => p.GetType() == typeof(PersonalPage)))
                    {
                        await Navigation.PushAsync(x);
                       
                    }
                }
            }
        }

        async void ViewCell_Appearing(object sender, EventArgs e)
        {
        }

    }
}
