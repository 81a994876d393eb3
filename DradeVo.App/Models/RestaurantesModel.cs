/*
 * Fetches restaurants from RestaurantesApi, optionally filtered by category, using a hand-built
 * HttpClient. The client carries the stored bearer token and the language captured at
 * construction. Every failure path returns a RootObject with Error set and a message, never an
 * exception.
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
    public class RestaurantesModel
    {
        ResourceManager _resourceManager;
        CultureInfo _cultureInfo;
        public RestaurantesModel()
        {
            _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        /// <summary>
        /// string.Format renders a null idCategoria as empty text, giving "?idCategoria=" with no
        /// value, while 4 gives "?idCategoria=4".
        /// </summary>
        public async Task<RootObject<List<Restaurantes>>> GetListAsync(int? idCategoria)
        {
            var res = new RootObject<List<Restaurantes>>();
            var client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            try
            {
                var uri = new Uri(string.Format("{0}{1}?idCategoria={2}", Settings.ApiUri, "RestaurantesApi", idCategoria));
                using (var response = await client.GetAsync(uri))
                if (response.IsSuccessStatusCode)
                {
                    // A null deserialization result, from an empty or "null" body, is treated the
                    // same as a non-success status.
                    var respuestaApi = JsonConvert.DeserializeObject<RootObject<List<Restaurantes>>>(await response.Content.ReadAsStringAsync());
                    if (respuestaApi != null)
                        res = respuestaApi;
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetRestaurantesListError;
                    }
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetRestaurantesListError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                // The exception text, including any inner exceptions, is searched for the two
                // socket failure names. A match gives the connection message; otherwise ex.Message
                // is shown.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return res;
        }
    }
}
