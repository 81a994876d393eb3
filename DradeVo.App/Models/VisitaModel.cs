/*
 * Fetches visit data: an access QR code through a hand-built HttpClient call to CodigoAccesoApi,
 * and visit searches and visit details through ModelBase against the VisitasApi controller. The QR
 * call sends the bearer token and the two-letter language of the culture captured at construction,
 * and returns failures as RootObject errors rather than exceptions.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class VisitaModel
    {

        /// <summary>
        /// Used by the ModelBase calls; GetQrAsync addresses CodigoAccesoApi instead.
        /// </summary>
        const string ApiControllerName = "VisitasApi";


        ResourceManager _resourceManager;
        CultureInfo _cultureInfo;

        public VisitaModel()
        {
            _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            // Read once and used only by GetQrAsync's Accept-Language header, so later culture
            // changes do not reach it.
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        #region GET

        public async Task<RootObject<Codigo>> GetQrAsync()
        {
            RootObject<Codigo> res = new RootObject<Codigo>();
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue
                ("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            try
            {
                // No query string is added; the uri is just Settings.ApiUri followed by
                // CodigoAccesoApi, so ApiUri must end with a separator.
                var uri = new Uri(string.Format("{0}{1}", Settings.ApiUri, "CodigoAccesoApi"));
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    var qr = JsonConvert.DeserializeObject<RootObject<Codigo>>(content);
                    // A null body and a non-success status both report Messages.GetGenericError.
                    if (qr != null)
                    {
                        res = qr;
                    }
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetGenericError;
                    }
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetGenericError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                // Connection and name-resolution failures, found anywhere in the exception text
                // including inner exceptions, get Messages.ConnectFailure; other exceptions keep
                // their own message.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return res;
        }

        /// <summary>
        /// Searches visits between inicio and fin with optional filters; every key goes into the
        /// dictionary even when its value is null, so all nine names and their casing reach
        /// ModelBase as written.
        /// </summary>
        public async Task<RootObject<List<Busqueda>>> GetAsync(string inicio, string fin, int? residente, int? Acceso, string visitante = null, string Marca = null, string Color = null, string Placa = null, string Tarjeton = null)
        {
            var model = new ModelBase<List<Busqueda>>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                {"inicio", inicio},
                {"fin", fin},
                {"residente", residente},
                {"Acceso", Acceso},
                {"visitante", visitante},
                {"Marca", Marca},
                 {"Color", Color},
                 {"Placa", Placa},
                 {"Tarjeton", Tarjeton},
            };
            return await model.GetAsync(parametros, "");
        }

        /// <summary>
        /// Fetches one visit's detail by sending idVisita as the only parameter.
        /// </summary>
        public async Task<RootObject<DetalleVisita>> GetDetalle(long idVisita)
        {
            var model = new ModelBase<DetalleVisita>(ApiControllerName, 2560000);
            var parametros = new Dictionary<string, object>
            {
                {"idVisita", idVisita },
            };
            return await model.GetAsync(parametros, "");
        }
        #endregion



    }
}
