/*
 * Reads PedidoCart records and confirms them against the server with hand-built HttpClient
 * requests instead of ModelBase. GetListAsync asks PedidoApi for estatus 27. PostAsync posts a
 * trimmed JSON array of ids and special instructions to ConfirmarPedidoApi. Both attach the bearer
 * token and the two-letter culture language, dispose what they created in finally, and turn
 * non-success statuses and exceptions into Error plus ErrorDescription.
 */
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace DradeVo.App.Models
{
    public class PedidoCartModel
    {
        private System.Resources.ResourceManager _resourceManager;
        private System.Globalization.CultureInfo _cultureInfo;


        public PedidoCartModel()
        {
            // Supported languages
            _resourceManager = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            // Read once at construction; both requests send this language even if it is changed
            // afterwards.
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        public async Task<RootObject<List<PedidoCart>>> GetListAsync()
        {
            var res = new RootObject<List<PedidoCart>>();
            var client = new System.Net.Http.HttpClient();

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            // Declared outside try so finally can dispose it; it stays null when the request
            // throws, hence the null-conditional dispose.
            System.Net.Http.HttpResponseMessage response = null;
            try
            {

                // A single status value gives ApiUri + "PedidoApi?estatus=27"; MisPedidosModel
                // queries the same endpoint with a different status list.
                var dispositivosUri = new Uri(string.Format(Settings.ApiUri + "PedidoApi?estatus={0}", "27"));
                response = await client.GetAsync(dispositivosUri);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var items = JsonConvert.DeserializeObject<RootObject<List<PedidoCart>>>(content);
                    // A null result, such as a body of "null", is reported as GetPedidosListError
                    // rather than returned.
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
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                response?.Dispose();
                client.Dispose();
            } // End try / catch

            return res;
        } // End Task<RootObject<List<PedidoCart>>> GetListAsync()

        public async Task<RootObject<bool>> PostAsync(List<PedidoCart> pedido)
        {
            var res = new RootObject<bool>();

            // A response larger than 256000 bytes makes the HttpClient throw while buffering it,
            // and the catch below turns that into an error result carrying the exception message.
            var client = new System.Net.Http.HttpClient()
            {
                MaxResponseContentBufferSize = 256000
            };
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));

            // Only IdPedido and InstruccionesEspeciales are sent, under the anonymous type's
            // camel-case names, e.g. [{"idPedido":5,"instruccionesEspeciales":"..."}]. This runs
            // before try, so a null list throws to the caller instead of producing an error
            // result.
            var result = JsonConvert.SerializeObject(pedido.Select(x => new { idPedido = x.IdPedido, instruccionesEspeciales = x.InstruccionesEspeciales }).ToList());
            System.Net.Http.StringContent content = null;
            System.Net.Http.HttpResponseMessage response = null;

            try
            {

                // string.Format has no placeholders here, so the URI is just ApiUri +
                // "ConfirmarPedidoApi".
                var uri = string.Format(Settings.ApiUri + "ConfirmarPedidoApi");
                content= new System.Net.Http.StringContent(result, System.Text.Encoding.UTF8, "application/json");

                response = await client.PostAsync(uri, content);

                if (response.IsSuccessStatusCode)
                {
                    var body = await response.Content.ReadAsStringAsync();
                    // The deserialized object replaces res wholesale, so on success Error and
                    // ErrorDescription come from the server's body.
                    res = JsonConvert.DeserializeObject<RootObject<bool>>(body);
                } // End if(response.IsSuccessStatusCode)
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.PostPedidosListError;
                } // End if(response.IsSuccessStatusCode)
            }
            catch (Exception ex)
            {
                res.Error = true;
                // Connect and name-resolution failures are spotted in the exception text and
                // replaced by the shared ConnectFailure message.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                response?.Dispose();
                content?.Dispose();
                client.Dispose();
            } // End try / catch

            return res;
        } // End async Task<RootObject<bool>> PostAsync(List<PedidoCart> pedido)

    } // End class
}
