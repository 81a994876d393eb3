/*
 * Loads one guest pass by id and turns it into bindable display state: a title, a speed-limit
 * notice, an optional message, and flags for whether the pass counts as past and whether it may be
 * marked favorite. The constructor builds the speed-limit text from settings and resource strings,
 * then starts Buscar without awaiting it. Buscar fetches the pass and, on the main thread, picks
 * the title and message from the pass type and from label lookups. MakeFavoritos posts the current
 * Favorito value. Renovar, reached through RenovarCommand, may first ask the user to confirm
 * against the remaining pass count, then posts a renewal and reloads the pass.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using DradeVo.App.Views;
using GalaSoft.MvvmLight.Command;
using System;
using System.Resources;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    public class PaseInvitadoViewModel : VellaroViewModelBase
    {
        bool _pasado;
        PaseInvitado _paseInvitado;
        public PaseInvitado PaseInvitado
        {
            get
            {
                return _paseInvitado;
            }
            set
            {
                _paseInvitado = value;
                RaisePropertyChanged("PaseInvitado");
            }
        }

        /// <summary>
        /// True only when the loaded pass is both marked favorite and expired. Buscar recomputes it
        /// after each successful load.
        /// </summary>
        public bool Pasado
        {
            get 
            {
                return _pasado;
            }
            set
            {
                _pasado = value;
                RaisePropertyChanged("Pasado");
            }
        }

        /// <summary>
        /// Unlike the other properties, this one raises no change notification, so a bound view
        /// does not see later changes.
        /// </summary>
        public bool Active { get; set; }

        string _velocidadMaximaText1;
        /// <summary>
        /// Holds only the speed-limit line. For example, with the VelocidadMaxima setting at 40 it
        /// reads as the VelocidadMaxima resource, then 40, then the Kmh resource, separated by
        /// spaces.
        /// </summary>
        public string VelocidadMaximaText1
        {
            get 
            {
                return _velocidadMaximaText1;
            }
            set
            {
                _velocidadMaximaText1 = value;
                RaisePropertyChanged("VelocidadMaximaText1");
            }
        }

        string _velocidadMaximaText2;
        /// <summary>
        /// Assigned only when IdZona is 1, where it is the speed-limit line followed by the
        /// ArmasPersonasNo line.
        /// </summary>
        public string VelocidadMaximaText2
        {
            get
            {
                return _velocidadMaximaText2;
            }
            set
            {
                _velocidadMaximaText2 = value;
                RaisePropertyChanged("VelocidadMaximaText2");
            }
        }

        string _velocidadMaximaText;
        /// <summary>
        /// Holds the full notice: three lines in zone 1, otherwise the same text as
        /// VelocidadMaximaText1. Buscar builds its fallback Mensaje from this text.
        /// </summary>
        public string VelocidadMaximaText
        {
            get 
            {
                return _velocidadMaximaText;
            }
            set
            {
                _velocidadMaximaText = value;
                RaisePropertyChanged("VelocidadMaximaText");
            }
        }

        bool _hasVelocidadMaxima;
        /// <summary>
        /// Starts true when the VelocidadMaxima setting is above zero. Buscar clears it for a
        /// favorite, expired pass, and that also suppresses the fallback message.
        /// </summary>
        public bool HasVelocidadMaxima
        {
            get
            {
                return _hasVelocidadMaxima;
            }
            set
            {
                _hasVelocidadMaxima = value;
                RaisePropertyChanged("HasVelocidadMaxima");
            }
        }

        string _titulo;
        public string Titulo
        {
            get
            {
                return _titulo;
            }
            set 
            {
                _titulo = value;
                RaisePropertyChanged("Titulo");
            }
        }

        bool _hasMensaje;
        public bool HasMensaje
        {
            get
            {
                return _hasMensaje;
            }
            set
            {
                _hasMensaje = value;
                RaisePropertyChanged("HasMensaje");
            }
        }

        string _mensaje;
        public string Mensaje 
        {
            get 
            {
                return _mensaje;
            }
            set 
            {
                _mensaje = value;
                RaisePropertyChanged("Mensaje");
            } 
        }

        /// <summary>
        /// Buscar sets this to true only for passes whose type id is 148 or missing.
        /// </summary>
        bool _canBeFavorito;
        public bool CanBeFavorito
        {
            get
            {
                return _canBeFavorito;
            }
            set
            {
                _canBeFavorito = value;
                RaisePropertyChanged("CanBeFavorito");
            }
        }

        /// <summary>
        /// The resource manager and culture are read once in the constructor and used for the
        /// Mensaje fallback text. The other methods create their own resource manager and read the
        /// current culture again on each call.
        /// </summary>
        ResourceManager _resmgr;
        System.Globalization.CultureInfo _ci;

        public PaseInvitadoViewModel(long idPaseInvitado)
        {
            var assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
            _resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assembly);
            _ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // An empty pass gives bindings a non-null object until Buscar replaces it.
            this.PaseInvitado = new PaseInvitado();

            this.HasVelocidadMaxima = Helpers.Settings.VelocidadMaxima > 0;
            // This line is built even when the setting is 0. In that case HasVelocidadMaxima is
            // false, and the message logic ignores the text.
            this.VelocidadMaximaText1 = _resmgr.GetString("VelocidadMaxima", _ci) + " " + Helpers.Settings.VelocidadMaxima.ToString() + " " + _resmgr.GetString("Kmh", _ci);

            // Zone 1 appends two more resource lines to the speed-limit line, each joined with a
            // line break.
            if(Helpers.Settings.IdZona == 1)
            {
                this.VelocidadMaximaText2 = this.VelocidadMaximaText1 + Environment.NewLine + _resmgr.GetString("ArmasPersonasNo", _ci);
                this.VelocidadMaximaText = this.VelocidadMaximaText2 + Environment.NewLine + _resmgr.GetString("NoEstacionarseVialidades", _ci);
            }
            else
            {
                this.VelocidadMaximaText = this.VelocidadMaximaText1 ?? "";
            }

            
            Titulo = _resmgr.GetString("PasedeInvitado", _ci);
            // Buscar is not awaited, so the constructor returns before the pass loads. Results
            // arrive through property change notifications.
            Buscar(idPaseInvitado);
        }

        /// <summary>
        /// Fetches the pass, then applies all results inside one main-thread callback. IsLoading
        /// stays true until that callback finishes, including while an error alert is open.
        /// </summary>
        public async Task Buscar(long idPaseInvitado)
        {
            IsLoading = true;
            PaseInvitadoModel client = new PaseInvitadoModel();
            var response = await client.GetAsync(idPaseInvitado);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "OK");
                    // Raised only after the user dismisses the error alert. A PropertyChanged
                    // listener can react to the name CloseError.
                    RaisePropertyChanged("CloseError");
                }
                else
                {
                    this.PaseInvitado = response.Result;

                    // A null Favorito counts as false. For example, Favorito true with Expirado
                    // true gives Pasado true and hides the speed limit. Favorito null gives Pasado
                    // false whatever Expirado is.
                    if ((this.PaseInvitado.Favorito ?? false) && this.PaseInvitado.Expirado)
                    {
                        Pasado = true;
                        HasVelocidadMaxima = false;
                    }
                    else
                    {
                        Pasado = false;
                    }

                    // A missing type id is treated as 148, so passes without a type also take this
                    // branch and can be marked favorite.
                    if ((this.PaseInvitado.IdTipoPaseInvitadoo ?? 148) == 148)
                    {
                        var assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
                        var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assembly);
                        var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
                        Titulo = resmgr.GetString("PasedeInvitado", ci);
                        CanBeFavorito = true;

                        var etiquetasClient = new EtiquetasModel();

                        // When label 3 is not blank it replaces the built-in message.
                        var mensaje = etiquetasClient.GetEtiqueta(3);

                        // The fallback is the speed notice plus EviteSancion, shown only while
                        // HasVelocidadMaxima is still true. Otherwise no message is shown.
                        if (string.IsNullOrWhiteSpace(mensaje))
                        {
                            if (HasVelocidadMaxima)
                            {
                                Mensaje = VelocidadMaximaText + " " + Environment.NewLine + _resmgr.GetString("EviteSancion", _ci);
                                HasMensaje = true;
                            }
                            else
                            {
                                HasMensaje = false;
                            }
                        }
                        else
                        {
                            Mensaje = mensaje;
                            HasMensaje = true;
                        }
                    }
                    else
                    {
                        // For other pass types, label 2 supplies the title and label 4 the
                        // message, with the same fallback rule. In this branch no space comes
                        // before the line break.
                        var etiquetasClient = new EtiquetasModel();

                        Titulo = etiquetasClient.GetEtiqueta(2);
                        CanBeFavorito = false;

                        var etiquetasClient2 = new EtiquetasModel();

                        var mensaje = etiquetasClient2.GetEtiqueta(4);

                        if (string.IsNullOrWhiteSpace(mensaje))
                        {
                            if (HasVelocidadMaxima)
                            {
                                Mensaje = VelocidadMaximaText + Environment.NewLine + _resmgr.GetString("EviteSancion", _ci);
                                HasMensaje = true;
                            }
                            else
                            {
                                HasMensaje = false;
                            }
                        }
                        else
                        {
                            Mensaje = mensaje;
                            HasMensaje = true;
                        }
                    }
                }

                IsLoading = false;
            });
        }

        /// <summary>
        /// Posts the pass's current Favorito value, so that value must already be set.
        /// Favorito.Value throws if it is null. The confirmation text is chosen from the same
        /// value.
        /// </summary>
        public async Task MakeFavoritos()
        {
            var assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            IsLoading = true;
            PaseInvitadoModel client = new PaseInvitadoModel();
            var response = await client.PostAsync(this.PaseInvitado.IdPaseInvitado, this.PaseInvitado.Favorito.Value);
            if (response.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "OK");
            }
            else
            {
                // True means the pass was added to favorites. False means it was removed.
                if (this.PaseInvitado.Favorito ?? false)
                {
                    await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElPaseSeAgregoFavoritos", ci), "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElPaseSeEliminoDeFavoritos", ci), "OK");
                }
            }
            // IsLoading is cleared on both paths, after any alert is dismissed.
            IsLoading = false;
        }

        /// <summary>
        /// Renews the current pass with the given options. When the settings limit guest passes,
        /// the user must first confirm a dialog built from the remaining pass count; declining or a
        /// failed lookup ends the method without posting anything.
        /// </summary>
        public async Task Renovar(PaseInvitadoRenovacion pase)
        {
            
            IsLoading = true;

            var assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
            var resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            PaseInvitadoModel model = new PaseInvitadoModel();

            if (Helpers.Settings.HasLimitePasesInvitados)
            {
                TitularesModel titularesClient = new TitularesModel();
                var respTituladres = await titularesClient.GetAsync();
                // If the lookup fails, the user sees the error and the renewal is abandoned before
                // any post is made.
                if (respTituladres.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", respTituladres.ErrorDescription, "Ok");
                    IsLoading = false;
                    return;
                }

                string titulo = "";
                string mensaje = "";

                // When passes remain, the title depends on whether idModalidad is 138, and the
                // message shows the count now and after renewal. For example, Restantes 5 produces
                // 5 and then 4.
                if (respTituladres.Result.Restantes != 0)
                {
                    if (respTituladres.Result.idModalidad == 138)
                    {
                        titulo = resmgr.GetString("PaseAnual", ci);
                    }
                    else
                    {
                        titulo = resmgr.GetString("PaseMensual", ci);
                    }

                    
                    mensaje = $"{resmgr.GetString("ActualemteCuentasCon", ci)} {respTituladres.Result.Restantes} {resmgr.GetString("PasesDisponibles", ci)}.{Environment.NewLine}";
                    mensaje += Environment.NewLine;
                    mensaje += $"{resmgr.GetString("DeseasContinuarYGenerarPase", ci)}.{Environment.NewLine}";
                    mensaje += $"{resmgr.GetString("AlFinalizarContarasCon", ci)} {respTituladres.Result.Restantes - 1} {resmgr.GetString("PasesDisponibles", ci)}.";
                }
                else
                {
                    // When no passes remain, the dialog warns that generating a pass will have a
                    // cost.
                    titulo = resmgr.GetString("Confirmación", ci);
                    mensaje = $"{resmgr.GetString("NoCuentasPasesDisponibles", ci)}{Environment.NewLine}";
                    mensaje += $"{resmgr.GetString("DeseasGenerarNuevoPase", ci)}.{Environment.NewLine}";
                    mensaje += $"{resmgr.GetString("EstoGeneraraCosto", ci)}{Environment.NewLine}";
                    mensaje += $"{resmgr.GetString("ParaMasInformacion", ci)}";
                }

                // The two-button alert returns true only when the user taps the Si button.
                var confirmar = await Application.Current.MainPage.DisplayAlert(titulo, mensaje, resmgr.GetString("Si", ci), resmgr.GetString("No", ci));

                if (!confirmar)
                {
                    IsLoading = false;
                    return;
                }
            }
            
            
            // The renewal posts against the id of the pass already loaded.
            var response = await model.PostAsync(this.PaseInvitado.IdPaseInvitado, pase);
            if (response.Error)
            {
                await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "OK");
            }
            else
            {
                // Buscar is not awaited, so the reload runs while the success alert is shown.
                Buscar(PaseInvitado.IdPaseInvitado);
                await Application.Current.MainPage.DisplayAlert(resmgr.GetString("Correcto", ci), resmgr.GetString("ElPaseDeInvitadoFueRenovadoNoOlvidesCompartir", ci), "OK");
            }

            IsLoading = false;
        }

        /// <summary>
        /// Each read creates a new command. It always requests a same-day renewal and starts
        /// Renovar without awaiting it.
        /// </summary>
        public RelayCommand RenovarCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    Renovar(new PaseInvitadoRenovacion()
                    {
                        MismoDia = true
                    });
                });
            }
        }
    }
}
