/*
 * View model for a staff list page. Buscar fetches records through PersonalModel.GetAsync(40),
 * drops those whose IdCatEstatusPersonal is 3, and fills Personal on the main thread.
 * EliminarCommand asks for confirmation, deletes one record through ObjetosModel.DeleteAsync, and
 * removes the matching entry from Personal instead of reloading. SinPersonal is recomputed after
 * each load or delete, and IsLoading is set around each remote call. The page title and button
 * text come from EtiquetasModel label 1 and the AppResources strings in the current culture.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class PersonalListViewModel : VellaroViewModelBase
    {
        private ObservableCollection<RegistrosUser> _personal;
        private bool _sinPersonal;
        private string _pageTitle;
        private string _buttonText;

        public ObservableCollection<RegistrosUser> Personal
        {
            get => _personal;
            set
            {
                _personal = value;
                RaisePropertyChanged(nameof(Personal));
            }
        }

        public bool SinPersonal
        {
            get => _sinPersonal;
            set
            {
                _sinPersonal = value;
                RaisePropertyChanged(nameof(SinPersonal));
            }
        }

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                RaisePropertyChanged(nameof(PageTitle));
            }
        }

        public string ButtonText
        {
            get => _buttonText;
            set
            {
                _buttonText = value;
                RaisePropertyChanged(nameof(ButtonText));
            }
        }

        public PersonalListViewModel()
        {
            // Starts true so the empty state shows until a load finishes with at least one record.
            SinPersonal = true;
            Personal = new ObservableCollection<RegistrosUser>();
            // Not awaited, so the constructor goes on to set the texts while the fetch is still
            // pending.
            Buscar();

            //DATOS DE TRADUCCIÓN
            EtiquetasModel etiquetasModel = new EtiquetasModel();
            ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            PageTitle = etiquetasModel.GetEtiqueta(1);
            // Resource text, a space, then label 1; for example "Register" and "Staff" give
            // "Register Staff".
            ButtonText = resmgr.GetString("Registrar", ci) + " " + etiquetasModel.GetEtiqueta(1);
        }

        public async Task Buscar()
        {
            IsLoading = true;
            var lista = new ObservableCollection<RegistrosUser>();
            // Personal is swapped for an empty collection before the fetch so the view clears at
            // once. Later adds go into this same instance, and bindings pick them up through its
            // change notifications.
            Personal = lista;

            PersonalModel personalModel = new PersonalModel();
            var result = await personalModel.GetAsync(40);

            // Filling the bound collection and showing alerts are both done on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (RegistrosUser r in result.Result)
                    {
                        // Records with status 3 are left out of the list.
                        if (r.IdCatEstatusPersonal != 3)
                        {
                            lista.Add(r);
                        }
                    }
                    // Reads Personal, which is still lista unless another load has replaced it in
                    // the meantime.
                    SinPersonal = !Personal.Any();
                }
                // Cleared on both the error and the success path.
                IsLoading = false;
            });
        }

        public RelayCommand BuscarCommand
        {
            // Each read of the property builds a new command, and Buscar is started without being
            // awaited.
            get { return new RelayCommand(async () => { Buscar(); }); }
        }

        public RelayCommand<long> EliminarCommand
        {
            get
            {
                return new RelayCommand<long>(async (idRegistro) =>
                {
                    //DATOS DE TRADUCCIÓN
                    ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources",
                        typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = CrossMultilingual.Current.CurrentCultureInfo;

                    // DisplayAlert returns true only when the accept button ("Si") is pressed, so
                    // nothing is deleted on "No".
                    if (await Application.Current.MainPage.DisplayAlert(resmgr.GetString("EliminarPersonal", ci),
                        resmgr.GetString("EstaSeguroQueDeseaEliminarEstePersonal", ci), resmgr.GetString("Si", ci),
                        resmgr.GetString("No", ci)))
                    {
                        // The loading flag is raised only after the user confirms.
                        IsLoading = true;
                        var result = await new ObjetosModel().DeleteAsync(idRegistro);
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (result.Error)
                            {
                                await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci),
                                            resmgr.GetString("SeHaEliminadoConExito", ci), "OK");
                                // Removes the item locally instead of reloading. If no item has
                                // this IdRegistro, the list stays as it is, but SinPersonal is
                                // still recomputed.
                                RegistrosUser personaEliminar =
                                    Personal.FirstOrDefault(x => x.IdRegistro == idRegistro);
                                if (personaEliminar != null)
                                {
                                    Personal.Remove(personaEliminar);
                                }
                                SinPersonal = !Personal.Any();
                            }
                            IsLoading = false;
                        });
                    }
                });
            }
        }
    }
}
