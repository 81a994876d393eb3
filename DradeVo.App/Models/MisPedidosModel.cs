/*
 * Requests PedidoCart records from the PedidoApi endpoint filtered to estatus values 23, 24, 25
 * and 26, and always returns a non-null RootObject instead of throwing. Each call builds its own
 * HttpClient that carries the bearer token from Settings and the two-letter language of the
 * culture read in the constructor. A non-success status, a null payload or any exception is turned
 * into Error = true with a message from Messages or from the exception.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class MisPedidosModel
    {
        private System.Resources.ResourceManager _resourceManager;
        private System.Globalization.CultureInfo _cultureInfo;

        public MisPedidosModel()
        {
            // Supported languages
            _resourceManager = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            // The culture is read once here, so for the life of this instance the Accept-Language
            // header keeps this language even if the app language changes later.
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        public async Task<RootObject<List<PedidoCart>>> GetListAsync()
        {
            var res = new RootObject<List<PedidoCart>>();
            var client = new System.Net.Http.HttpClient();

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            try
            {

                // The status list goes as one comma-separated query value, giving ApiUri +
                // "PedidoApi?estatus=23,24,25,26".
                var dispositivosUri = new Uri(string.Format(Settings.ApiUri + "PedidoApi?estatus={0}", "23,24,25,26"));
                // The using covers only the if statement below, so the response is disposed once
                // its body has been read or the error has been set.
                using (var response = await client.GetAsync(dispositivosUri))
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var items = JsonConvert.DeserializeObject<RootObject<List<PedidoCart>>>(content);
                    if (items != null)
                    {
                        res = items;
                    }
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetPedidosListError;
                    } // End if(items!=null)
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetPedidosListError;
                } // End if(response.IsSuccessStatusCode)
            }
            catch (Exception ex)
            {
                res.Error = true;
                // Connection and DNS failures are found by searching the full exception text,
                // inner exceptions included, and mapped to the shared ConnectFailure message; any
                // other exception surfaces its own message.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            } // End try / catch

            return res;
        } // End Task<RootObject<List<PedidoCart>>> GetListAsync()
    }  // End class
}
