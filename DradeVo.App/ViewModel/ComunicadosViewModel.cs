/*
 * Paged list of announcements with reload and delete. Buscar asks for the page numbered by
 * _pagina, appends it and advances the counter; _ultimaPagina stops further requests once a page
 * comes back empty or the counter reaches the server's page count. The reload command resets both
 * fields and swaps in a new collection before asking for page 0. Deleting calls the server and, on
 * success, removes the matching item locally without reloading; SinComunicados is recomputed after
 * every change.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>The announcements of the residential, ten per page, newest first as the server sends them.</summary>
    public class ComunicadosViewModel : VellaroViewModelBase
    {
        private ObservableCollection<Notificaciones> _comunicados;
        private bool _sinComunicados;
        private bool _isTab;
        /// <summary>
        /// Zero-based index of the next page; it grows only after a successful fetch, so a failed
        /// page is requested again on the next call.
        /// </summary>
        private int _pagina;
        /// <summary>
        /// Once set, Buscar does nothing until BuscaCommand clears it.
        /// </summary>
        private bool _ultimaPagina;

        public ObservableCollection<Notificaciones> Comunicados
        {
            get { return _comunicados; }
            set
            {
                _comunicados = value;
                RaisePropertyChanged(nameof(Comunicados));
            }
        }

        public bool SinComunicados
        {
            get { return _sinComunicados; }
            set
            {
                _sinComunicados = value;
                RaisePropertyChanged(nameof(SinComunicados));
            }
        }

        /// <summary>True when shown as the Comunicados tab (logo and tab title), false when pushed.</summary>
        public bool IsTab
        {
            get { return _isTab; }
            set
            {
                _isTab = value;
                RaisePropertyChanged(nameof(IsTab));
            }
        }

        public ComunicadosViewModel(bool isTab)
        {
            IsTab = isTab;
            SinComunicados = false;
            // The constructor starts no load; the first page comes from a later Buscar or command
            // call.
            Comunicados = new ObservableCollection<Notificaciones>();
        }

        /// <summary>Loads the next page; the list grows as the last item appears.</summary>
        public async Task Buscar()
        {
            // A call made while a request is in flight, or after the last page, returns at once.
            if (IsLoading || _ultimaPagina)
            {
                return;
            }

            IsLoading = true;
            var model = new ComunicadoModel();
            var result = await model.GetListAsync(_pagina);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    foreach (var comunicado in result.Result)
                    {
                        Comunicados.Add(comunicado);
                    }
                    _pagina++;
                    // Example: with TotalPages 3, the third successful fetch leaves _pagina at 3,
                    // 3 >= 3 sets the flag, and later calls return immediately; an empty page ends
                    // paging even if TotalPages says more.
                    _ultimaPagina = !result.Result.Any() || _pagina >= result.TotalPages;
                }
                // Evaluated after errors too, so a failed first load shows the empty state.
                SinComunicados = !Comunicados.Any();
                IsLoading = false;
            });
        }

        /// <summary>Reloads from the first page.</summary>
        public RelayCommand BuscaCommand
        {
            // Each read of the property builds a new RelayCommand.
            get
            {
                return new RelayCommand(async () =>
                {
                    // Ignored during a load, so the reset cannot mix the pages of two requests.
                    if (IsLoading)
                    {
                        return;
                    }
                    _pagina = 0;
                    _ultimaPagina = false;
                    // Assigning a new collection raises the property change, so the view binds to
                    // the empty list before page 0 arrives.
                    Comunicados = new ObservableCollection<Notificaciones>();
                    await Buscar();
                });
            }
        }

        /// <summary>
        /// Second name for the same reload; each read still creates a new command.
        /// </summary>
        public RelayCommand BuscarCommand => BuscaCommand;

        /// <summary>Deletes an announcement; the parameter is its IdNotificacion.</summary>
        public RelayCommand<object> EliminarCommand
        {
            get
            {
                return new RelayCommand<object>(async (parametro) =>
                {
                    var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = CrossMultilingual.Current.CurrentCultureInfo;
                    // Convert.ToInt64 accepts a boxed number or a numeric string; a null parameter
                    // gives 0.
                    long idNotificacion = Convert.ToInt64(parametro);

                    IsLoading = true;
                    var model = new ComunicadoModel();
                    var result = await model.DeleteAsync(idNotificacion);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Cleared before any alert is shown.
                        IsLoading = false;
                        if (result.Error)
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                            return;
                        }

                        await Application.Current.MainPage.DisplayAlert("Ok", resmgr.GetString("SeHaEliminadoConExito", ci), "OK");
                        // Only the first item with that id is removed; if the list no longer holds
                        // it, the list stays as it is.
                        var comunicado = Comunicados.FirstOrDefault(x => x.IdNotificacion == idNotificacion);
                        if (comunicado != null)
                        {
                            Comunicados.Remove(comunicado);
                        }
                        SinComunicados = !Comunicados.Any();
                    });
                });
            }
        }
    }
}
