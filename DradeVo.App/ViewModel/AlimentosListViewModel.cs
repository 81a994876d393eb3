/*
 * Loads the dishes of one restaurant and splits them into one group per menu, along with a
 * parallel list of menu ids and names. The constructor starts Buscar without awaiting it. The
 * fetch result is processed on the main thread, where Alimentos receives the AlimentosList groups
 * and Menu receives one entry per group, in the same order.
 */
using DradeVo.App.Entities;
using DradeVo.App.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;
using DradeVo.App.Helpers;
using Plugin.Multilingual;

namespace DradeVo.App.ViewModel
{
    public class AlimentosListViewModel : VellaroViewModelBase
    {
        public AlimentosListViewModel(int idRestaurante)
        {
            IdRestaurante = idRestaurante;
            Menu = new List<Menu>();
            Alimentos = new ObservableCollection<AlimentosList>();
            // Not awaited, so the lists fill in later on the main thread.
            Buscar();
        }

        private List<Menu> _menu;

        public List<Menu> Menu
        {
            get { return _menu; }
            set
            {
                _menu = value;
                RaisePropertyChanged(nameof(Menu));
            }
        }

        private ObservableCollection<AlimentosList> _alimentos;

        public ObservableCollection<AlimentosList> Alimentos
        {
            get { return _alimentos; }
            set
            {
                _alimentos = value;
                RaisePropertyChanged(nameof(Alimentos));
            }
        }
        int IdRestaurante { get; set; }
        public async Task Buscar()
        {
            IsLoading = true;

            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            AlimentosModel model = new AlimentosModel();
            var result = await model.GetListAsync(IdRestaurante);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                else
                {
                    // An empty result only shows an info alert and leaves both lists empty.
                    if (result.Result.Any())
                    {
                        // Grouping relies on sorting by IdMenu first, which makes the items of one
                        // menu adjacent. IdAlimento then orders them within each menu.
                        var alimentos = result.Result.OrderBy(x => x.IdMenu).ThenBy(x => x.IdAlimento).ToList();
                        var aList = new AlimentosList();
                        var menu = alimentos[0].IdMenu;
                        aList.IdMenu = menu;
                        aList.MenuName = alimentos[0].MenuName;
                        foreach (var item in alimentos)
                        {
                            // A change of IdMenu closes the current group, adds it with its Menu
                            // entry, and opens a new group named after the current item. After
                            // sorting, IdMenu values 1, 1, 2 yield two groups, with two items and
                            // one item.
                            if (item.IdMenu != menu)
                            {
                                Alimentos.Add(aList);
                                this.Menu.Add(new Menu()
                                {
                                    Id = aList.IdMenu,
                                    Title = aList.MenuName
                                });
                                aList = new AlimentosList();
                                menu = item.IdMenu;
                                aList.IdMenu = menu;
                                aList.MenuName = item.MenuName;
                            }
                            aList.Add(item);
                        }
                        // The loop never closes the last group, so it is added here.
                        Alimentos.Add(aList);
                        this.Menu.Add(new Menu()
                        {
                            Id = aList.IdMenu,
                            Title = aList.MenuName
                        });
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(resmgr.GetString("Info", ci), resmgr.GetString("NoSeEncontroElMenú", ci), "OK");
                    }
                    // Menu is a plain List, so adding to it raises no change. This notification
                    // makes bindings read it again.
                    RaisePropertyChanged(nameof(Menu));
                }
                IsLoading = false;
            });

        }

    }
    /// <summary>
    /// One menu's dishes, with the menu id and name. Alimentos returns the list itself for binding.
    /// </summary>
    public class AlimentosList : List<Entities.Alimentos>
    {
        public string MenuName { get; set; }
        public int IdMenu { get; set; }
        public List<Entities.Alimentos> Alimentos { get { return this; } }
    }
    public class Menu
    {
        public string Title { get; set; }
        public int Id { get; set; }
    }
}
