/*
 * Reads and cancels reservations on ReservacionesApi. The parameterless list call builds its own
 * HttpClient with the stored bearer token and app language, and reports any failure as a
 * RootObject with Error set instead of throwing. The filtered list and the delete go through
 * ModelBase with query values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;

using DradeVo.App.Entities;
using DradeVo.App.Helpers;

using Newtonsoft.Json;

using Plugin.Multilingual;

namespace DradeVo.App.Models

{
    class ReservacionesModel
    {
        ResourceManager _resourceManager;
        CultureInfo _cultureInfo;
        /// <summary>
        /// The culture is captured once here, so a later language change does not reach this
        /// instance's Accept-Language header.
        /// </summary>
        public ReservacionesModel()
        {
            _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        /// <summary>
        /// The request URI is Settings.ApiUri followed directly by the controller name, with no
        /// separator inserted. A failed status, a null body or an exception each yields a fresh
        /// RootObject with Error true.
        /// </summary>
        public async Task<RootObject<List<Evento>>> GetListAsync()
        {
            var res = new RootObject<List<Evento>>();
            var client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            try
            {
                var uri = new Uri(string.Format("{0}{1}", Settings.ApiUri, "ReservacionesApi"));
                // The using covers the whole if/else below, so the response is disposed only after
                // its body has been read.
                using (var response = await client.GetAsync(uri))
                if (response.IsSuccessStatusCode)
                {
                    var respuestaApi = JsonConvert.DeserializeObject<RootObject<List<Evento>>>(await response.Content.ReadAsStringAsync());
                    // DeserializeObject gives null for an empty body or the JSON literal null, and
                    // that is reported like a failed status.
                    if (respuestaApi != null)
                        res = respuestaApi;
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetReservacionesListError;
                    }
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetReservacionesListError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                // ToString includes inner exceptions, so a wrapped connect or DNS failure still
                // maps to the connection message. Any other error surfaces its raw message.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return res;
        }

        public async Task<RootObject<long>> DeleteAsync(long idReservacion)
        {
            var model = new ModelBase<long>("ReservacionesApi", 2560000);
            var queryStrings = new Dictionary<string, object>
            {
                { "idReservacion", idReservacion }
            };

            var res = await model.DeleteAsync(queryStrings);
            return res;
        }

        /// <summary>
        /// The dates are forwarded as the caller's strings unchanged, so their format is the
        /// caller's responsibility.
        /// </summary>
        public async Task<RootObject<List<Evento>>> GetListAsync(int idArea, string fechaInicio, string fechaFin)
        {
            var model = new ModelBase<List<Evento>>("ReservacionesApi", 2560000);
            var queryStrings = new Dictionary<string, object>
            {
                { "idArea", idArea },
                { "fechaInicio", fechaInicio},
                { "fechaFin", fechaFin}
            };

            var res = await model.GetAsync(queryStrings);
            return res;
        }
    }
}
