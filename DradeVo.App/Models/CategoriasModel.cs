/*
 * Gets the category list from CategoriasApi. It sends a bearer token and an Accept-Language header
 * from the culture captured in the constructor. It reports failures through Error and
 * ErrorDescription on the returned RootObject rather than by throwing.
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
    class CategoriasModel
    {
        ResourceManager _resourceManager;
        CultureInfo _cultureInfo;

        public CategoriasModel()
        {
            _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }


        public async Task<RootObject<List<Categorias>>> GetListAsync()
        {
            RootObject<List<Categorias>> result = new RootObject<List<Categorias>>();

            HttpClient client = new HttpClient();
            // The response is declared outside the try block so the finally block can dispose it.
            // It stays null if the request throws before GetAsync returns, which is why it is
            // disposed with ?. below.
            HttpResponseMessage response = null;
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));

            try
            {
                string url = Settings.ApiUri + "CategoriasApi";
                var uri = new Uri(string.Format("{0}", url));
                response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string resultado = await response.Content.ReadAsStringAsync();
                    var resultGet = JsonConvert.DeserializeObject<RootObject<List<Categorias>>>(resultado);
                    // A non-null payload replaces the default result, including the server's own
                    // Error flag.
                    if (resultGet != null)
                    {
                        result = resultGet;
                    }
                    else
                    {
                        result.Error = true;
                        result.ErrorDescription = Messages.GetCategoriasListError;
                    }
                }
                else
                {
                    result.Error = true;
                    // A non-success status gives the category error message without reading the
                    // response body.
                    result.ErrorDescription = Messages.GetCategoriasListError;
                }
            }

            catch (Exception ex)
            {
                result.Error = true;
                // Connection and name-resolution failures are found by searching the exception
                // text, inner exceptions included, and get the localized connection message.
                // Anything else shows the raw message.
                result.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                // The response is disposed before the client that produced it.
                response?.Dispose();
                client.Dispose();
            }
            return result;
        }
    }
}
