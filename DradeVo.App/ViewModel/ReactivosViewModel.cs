/*
 * Loads the answer options for one questionnaire question and submits the single option the user
 * picks. The constructor stores the question text and media URLs, creates an empty list and starts
 * Buscar without awaiting it. Buscar fetches the options through CuestionariosModel, then on the
 * main thread copies the stored text and URLs into bound properties and fills ReactivosP.
 * AccionCommand reads the Selected flags on those items, posts the chosen id and sets Close after
 * a successful save. IsLoading, from the base class, marks both a running load and a running
 * submit.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class ReactivosViewModel : VellaroViewModelBase
    {
        ObservableCollection<Reactivos> _reactivos;
        /// <summary>
        /// Question id sent both with the options request and with the submitted answer.
        /// </summary>
        public int IdPreguntaCuestionario;
        /// <summary>
        /// Question text held until a successful load copies it into PreguntaRec.
        /// </summary>
        public string pre;
        public ObservableCollection<Reactivos> ReactivosP
        {
            get { return _reactivos; }
            set
            {
                _reactivos = value;
                RaisePropertyChanged("ReactivosP");
            }
        }

        bool _sinReactivos;
        public bool _close;
        public bool SinReactivos
        {
            get { return _sinReactivos; }
            set
            {
                _sinReactivos = value;
                RaisePropertyChanged("SinReactivos");
            }
        }
        public bool Close
        {
            get { return _close; }
            set
            {
                _close = value;
                RaisePropertyChanged("Close");
            }
        }

        string _buttonText;
        CultureInfo _cultureInfo;
        /// <summary>
        /// Raw media URLs from the constructor. They feed the Has* flags directly but reach the
        /// Url*P properties only after a successful load. vid holds the sound URL and son holds the
        /// video URL.
        /// </summary>
        string img;
        string doc;
        string vid;
        string son;

        public string PreguntaRec
        {
            get
            {
                return _pregunta;
            }
            set
            {
                _pregunta = value;
                RaisePropertyChanged("PreguntaRec");
            }
        }

        string _pregunta;

        public string UrlImagenP
        {
            get
            {
                return _urlImagenP;
            }
            set
            {
                _urlImagenP = value;
                RaisePropertyChanged("UrlImagenP");
            }
        }

        string _urlImagenP;

        public string UrlDocumentoP
        {
            get
            {
                return _urlDocumentoP;
            }
            set
            {
                _urlDocumentoP = value;
                RaisePropertyChanged("UrlDocumentoP");
            }
        }

        string _urlDocumentoP;

        public string UrlSonidoP
        {
            get
            {
                return _urlSonidoP;
            }
            set
            {
                _urlSonidoP = value;
                RaisePropertyChanged("UrlSonidoP");
            }
        }

        string _urlSonidoP;

        public string UrlVideoP
        {
            get
            {
                return _urlVideoP;
            }
            set
            {
                _urlVideoP = value;
                RaisePropertyChanged("UrlVideoP");
            }
        }

        string _urlVideoP;

        /// <summary>
        /// The Has* flags read the constructor fields, not the Url*P properties, so their values
        /// are fixed from construction on and never raise change notifications. Each flag is false
        /// for a null, empty or whitespace-only URL.
        /// </summary>
        public bool HasImagenP
        {
            get
            {
                return !string.IsNullOrWhiteSpace(img);
            }
        }
        public bool HasDocumentoP
        {
            get
            {
                return !string.IsNullOrWhiteSpace(doc);
            }
        }
        public bool HasSonidoP
        {
            get
            {
                return !string.IsNullOrWhiteSpace(vid);
            }
        }
        public bool HasVideoP
        {
            get
            {
                return !string.IsNullOrWhiteSpace(son);
            }
        }

        public ReactivosViewModel(int idPreguntaCuestionario, string pregunta, string urlImagen, string urlDocumento, string urlSonido, string urlVideo)
        {
            pre = pregunta;
            img = urlImagen;
            doc = urlDocumento;
            vid = urlSonido;
            son = urlVideo;
            IdPreguntaCuestionario = idPreguntaCuestionario;
            SinReactivos = true;
            ReactivosP = new ObservableCollection<Reactivos>();
            // Started without awaiting, so the constructor returns while the request is still
            // running.
            Buscar();
        }

        public async Task Buscar()
        {
            // A call made while a load is running returns at once without fetching.
            if (!IsLoading)
            {
                IsLoading = true;
                int start = 0;
                int end = 0;
                CuestionariosModel model = new CuestionariosModel();
                // Both range arguments are passed as zero.
                var result = await model.GetAsync(IdPreguntaCuestionario, start, end);
                // The list is replaced before the main-thread step, so bound views show an empty
                // list even when the request fails.
                ReactivosP = new ObservableCollection<Reactivos>();

                // Property updates and the alert run on the UI thread. IsLoading is cleared only
                // inside this callback, so it stays set until the callback runs.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (result.Error)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        UrlImagenP = img;
                        UrlDocumentoP = doc;
                        UrlSonidoP = vid;
                        UrlVideoP = son;
                        PreguntaRec = pre;
                        // True when the server returns no options, so the view can show its empty
                        // state.
                        SinReactivos = !result.Result.Any();

                        foreach (var o in result.Result)
                            ReactivosP.Add(o);
                    }
                    IsLoading = false;
                });
            }
        }

        public RelayCommand AccionCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    // Localized messages come from the AppResources resource set in the assembly
                    // that holds TranslateExtension. They are read in the culture chosen through
                    // Plugin.Multilingual.
                    var resmgr = new System.Resources.ResourceManager($"{ "DradeVo" }.{ "App" }.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
                    var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

                    IsLoading = true;

                    var model = new CuestionariosModel();
                    // Exactly one option must be selected. The ids are gathered from items whose
                    // Selected flag is true.
                    var idReac = ReactivosP.Where(x=>x.Selected==true).Select(o=>o.IdReactivo).ToList();
                    if(!idReac.Any())
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("SelectUnaRespuesta", ci), "OK");
                        IsLoading = false;
                        return;
                    }
                    var count = 0;
                    // The loop stops at the second id. With two options selected, count becomes 2
                    // on the second pass, the alert shows and nothing is posted.
                    foreach (var x in idReac)
                    {
                        count++;
                        if (count > 1)
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", resmgr.GetString("SoloPuedesSelecionarUnaRespuesta", ci), "OK");
                            IsLoading = false;
                            return;
                        }
                    }
                    // The list holds exactly one id at this point.
                    var result = await model.PostAsync(IdPreguntaCuestionario, idReac);

                    if (result.Error)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Completado", ci), resmgr.GetString("TuRespuestaSeGuardoCorrectamente", ci), "Ok");
                        // Set only after the save succeeds, so the bound view is signalled through
                        // the change notification only on success.
                        Close = true;
                    }
                    IsLoading = false;
                });
            }
        }
    }
}
