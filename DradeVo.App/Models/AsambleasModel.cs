/*
 * Gets the assembly list from AsambleaApi with the same pattern used elsewhere in these models. It
 * sends a bearer token and an Accept-Language header from the culture read at construction. It
 * returns a RootObject whose Error and ErrorDescription fields carry any failure instead of an
 * exception.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Collections.Generic;

namespace DradeVo.App.Models
{
    class AsambleasModel
    {
        ResourceManager _resourceManager;
        CultureInfo _cultureInfo;

        public AsambleasModel()
        {
            _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        /// <summary>
        /// A non-null payload replaces the empty default result whole. A null payload or a
        /// non-success status sets the list error message.
        /// </summary>
        public async Task<RootObject<List<Asamblea>>> GetListAsync()
        {
            RootObject<List<Asamblea>> result = new RootObject<List<Asamblea>>();

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));

            try
            {
                string url = Settings.ApiUri + "AsambleaApi";
                var uri = new Uri(string.Format("{0}", url));
                // The using statement's body is the whole if/else below. The response is therefore
                // disposed only after the body has been read and deserialized.
                using (var response = await client.GetAsync(uri))
                if (response.IsSuccessStatusCode)
                {
                    string resultado = await response.Content.ReadAsStringAsync();
                    var resultGet = JsonConvert.DeserializeObject<RootObject<List<Asamblea>>>(resultado);
                    if (resultGet != null)
                    {
                        result = resultGet;
                    }
                    else
                    {
                        result.Error = true;
                        result.ErrorDescription = Messages.GetAsambleasListError;
                    }
                }
                else
                {
                    result.Error = true;
                    result.ErrorDescription = Messages.GetAsambleasListError;
                }
            }

            catch (Exception ex)
            {
                result.Error = true;
                // The full exception text, inner exceptions included, is searched for the
                // connection-failure status names to choose between the localized connection
                // message and the raw message.
                result.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return result;
        }
    }
}
