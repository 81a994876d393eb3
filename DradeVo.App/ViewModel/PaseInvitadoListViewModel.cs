/*
 * Drives a list screen of guest passes of one type, chosen by idTipoPaseInvitado and labelled by
 * etiqueta. The constructor builds localized title and empty-list texts, decides whether pass
 * counting is offered, and starts Buscar, which reloads the list through PaseInvitadoListaModel.
 * Eliminar confirms and deletes a pass through PaseInvitadoModel, then reruns Buscar instead of
 * editing the list locally. ContarPases fetches the remaining pass count through TitularesModel
 * and shows it in an alert. IsLoading from the base class marks each remote call and also gates
 * ContarPases.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Multilingual;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class PaseInvitadoListViewModel : VellaroViewModelBase
    {
        private int _pagina;

        private bool _sinpasesinvitado;
        /// <summary>
        /// Backs ConsultarPases and is set only once, in the constructor.
        /// </summary>
        private bool _consultarPases;
        

        private ObservableCollection<PaseInvitado> _paseInvitado;
        public ObservableCollection<PaseInvitado> PaseInvitado
        {
            get => _paseInvitado;
            set
            {
                _paseInvitado = value;
                RaisePropertyChanged(nameof(PaseInvitado));
            }
        }

        public bool ConsultarPases
        {
            get => _consultarPases;
            set
            {
                _consultarPases = value;
                RaisePropertyChanged(nameof(ConsultarPases));
            }
        }

        public bool SinPasesInvitado
        {
            get => _sinpasesinvitado;
            set
            {
                _sinpasesinvitado = value;
                RaisePropertyChanged(nameof(SinPasesInvitado));
            }
        }

        private string _titulo;
        public string Titulo
        {
            get => _titulo;
            set
            {
                _titulo = value;
                RaisePropertyChanged(nameof(Titulo));
            }
        }

        private string _mensajeListaVacio;
        public string MensajeListaVacia
        {
            get => _mensajeListaVacio;
            set
            {
                _mensajeListaVacio = value;
                RaisePropertyChanged(nameof(MensajeListaVacia));
            }
        }

        /// <summary>
        /// These are plain public fields without change notification. They are set from the
        /// constructor arguments, and Buscar reads IdTipoPaseInvitado for its query.
        /// </summary>
        public int IdTipoPaseInvitado;
        public string Etiqueta;


        private string _tituloPases;
        public string TituloPases
        {
            get => _tituloPases;
            set
            {
                _tituloPases = value;
                RaisePropertyChanged(nameof(TituloPases));
            }
        }

        private int _pase;
        /// <summary>
        /// Holds the remaining count from ContarPases and stays 0 until the first successful call.
        /// </summary>
        public int NumPases
        {
            get => _pase;
            set
            {
                _pase = value;
                RaisePropertyChanged(nameof(NumPases));
            }
        }

        public PaseInvitadoListViewModel(int idTipoPaseInvitado, string etiqueta)
        {
            var resmgr = new System.Resources.ResourceManager
                    ("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            // The label follows a single space, so an etiqueta of X gives the ListaDe text, a
            // space, then X; the empty-list message is built the same way.
            Titulo = resmgr.GetString("ListaDe", ci) + " " + etiqueta;
            MensajeListaVacia = resmgr.GetString("NoHasGeneradoNingun", ci) + " " + etiqueta;

            IdTipoPaseInvitado = idTipoPaseInvitado;
            Etiqueta = etiqueta;

            PaseInvitado = new ObservableCollection<PaseInvitado>();

            // Counting is offered only when Settings reports a guest-pass limit and the type id
            // equals 148. Every other combination sets it false.
            if(Settings.HasLimitePasesInvitados && IdTipoPaseInvitado == 148)
            {
                ConsultarPases = true;
            }else
            {
                ConsultarPases = false;
            }

            // Started without awaiting, so the screen opens with an empty list that fills in
            // later.
            Buscar();
        }

        public async Task Buscar()
        {

            // The new empty collection is bound first, which clears the screen, and the
            // main-thread callback fills this same instance.
            var lista = new ObservableCollection<PaseInvitado>();
            PaseInvitado = lista;
            IsLoading = true;

            var paseInvitadoLista = new PaseInvitadoListaModel();
            var result = await paseInvitadoLista.GetListAsync(IdTipoPaseInvitado);
            Device.BeginInvokeOnMainThread(async () =>
            {

                if (result.Error)
                {
                    // On error the list stays empty, and the flag is set to match it.
                    SinPasesInvitado = true;
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    // Example: two passes give false, and none gives true.
                    SinPasesInvitado = result.Result.Count == 0;
                    foreach (var r in result.Result)
                    {
                        lista.Add(r);
                    }
                }

                IsLoading = false;
            });
        }

         async public Task Eliminar(long idPaseInvitado)
        {
            var resmgr = new System.Resources.ResourceManager
                    ("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = CrossMultilingual.Current.CurrentCultureInfo;

            // The title is a fixed Spanish string, and the message joins two localized texts with
            // a newline. Only "Si" continues.
            if (await Application.Current.MainPage.DisplayAlert("Confirmación", resmgr.GetString("EstaSeguroQueDeseaEliminarPaseInvitado", ci) + "\n" +
                resmgr.GetString("SiYaCompartióEstePaseInvitadoNoPodraAccesarDesarrollo", ci), resmgr.GetString("Si", ci), resmgr.GetString("No", ci)))
            {
                IsLoading = true;

                var paseInvitadoModel = new PaseInvitadoModel();

                var result = await paseInvitadoModel.DeleteAsync(idPaseInvitado);

                // IsLoading is cleared separately in each branch, after the alert has been
                // dismissed.
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    IsLoading = false;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElPaseDeInvitadoSeEliminoCorrectamente", ci),
                        "OK");

                    IsLoading = false;

                    // Refreshes from the server instead of removing the item locally. Buscar sets
                    // IsLoading again for its own fetch.
                    Buscar();
                    
                }
            }
        }

        public async Task ContarPases()
        {
            // A call made while any load is in progress does nothing, so repeated taps do not
            // stack requests.
            if(IsLoading==false)
            {
                IsLoading = true;

                var pasesRestantesModel = new TitularesModel();

                var pasesRestantesResult = await pasesRestantesModel.GetAsync();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (pasesRestantesResult.Error)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", pasesRestantesResult.ErrorDescription, "OK");
                    }
                    else
                    {
                        // Setting NumPases already raises its notification, and the explicit calls
                        // below raise it again along with TituloPases.
                        NumPases = pasesRestantesResult.Result.Restantes;
                        // Example: a Restantes value of 5 gives "NÚMERO DE PASES DISPONIBLES: 5".
                        // This text is not localized.
                        TituloPases = "NÚMERO DE PASES DISPONIBLES: " + NumPases.ToString();
                        RaisePropertyChanged(nameof(NumPases));
                        RaisePropertyChanged(nameof(TituloPases));
                        await Application.Current.MainPage.DisplayAlert("PASES DISPONIBLES", TituloPases, "Ok");
                    }
                    // Runs after either branch, so the gate at the top of ContarPases opens again.
                    IsLoading = false;
                });
            }
            
        }

        public RelayCommand BuscarCommand
        {
            get
            {
                return new RelayCommand(
                    async () =>
                    {
                        // Binds an empty collection first. Buscar then binds its own new list, and
                        // this command awaits that load.
                        PaseInvitado = new ObservableCollection<PaseInvitado>();
                        await Buscar();
                    }
                );
            }
        }

    }
}
