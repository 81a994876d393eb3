/*
 * Reads and deletes notifications through the NotificacionesApi controller. Both read methods
 * follow the same pattern: a per-call HttpClient with the bearer token and the two-letter culture
 * language, then a GET with query parameters, then JSON deserialization into a RootObject. Any
 * failure is folded into Error and ErrorDescription, so callers get a result object rather than an
 * exception. Deletion is handed to ModelBase, which receives the controller name and the id as a
 * parameter dictionary.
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
    class NotificacionesModel
    {
        /// <summary>
        /// Shared by all three methods, so reads and deletes address the same controller.
        /// </summary>
        private const string ApiControllerName = "NotificacionesApi";

        private System.Resources.ResourceManager _resourceManager;
        private System.Globalization.CultureInfo _cultureInfo;

        public NotificacionesModel()
        {
            // Supported languages
            _resourceManager = new System.Resources.ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            // Captured once per instance; both read methods send this culture as Accept-Language
            // even if the app language is switched afterwards.
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        /// <summary>
        /// Paging values go straight into the query; with the defaults the URI ends in
        /// "NotificacionesApi?page=0&amp;pageSize=10". No bounds are checked here, so any int
        /// reaches the server as given.
        /// </summary>
        public async Task<RootObject<List<Notificacion>>> GetListAsync(int page = 0, int pageSize = 10)
        {
            var res = new RootObject<List<Notificacion>>();
            var client = new System.Net.Http.HttpClient();
            
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            try
            {

                var uri = new Uri(string.Format(Settings.ApiUri + ApiControllerName + "?page={0}&pageSize={1}", page, pageSize));
                // The using spans only the following if, so the response is disposed after its
                // body has been read.
                using (var response = await client.GetAsync(uri))
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var items = JsonConvert.DeserializeObject<RootObject<List<Notificacion>>>(content);
                    // A body that deserializes to null, such as the literal "null", is reported as
                    // GetNotificacionListError rather than returned as a result.
                    if (items != null)
                    {
                        res = items;
                    }
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetNotificacionListError;
                    } // End if(items!=null)
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetNotificacionListError;
                } // End if(response.IsSuccessStatusCode)
            }
            catch (Exception ex)
            {
                res.Error = true;
                // Connect and DNS failures are recognised by text in the full exception string and
                // shown as the shared ConnectFailure message; other exceptions expose their own
                // message.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            } // End try / catch
            finally
            {
                client.Dispose();
            }

            return res;
        } // End Task<RootObject<List<Notificacion>>> GetListAsync()

        /// <summary>
        /// Uses the same request flow as GetListAsync for one notification, so id 42 gives
        /// "NotificacionesApi?idNotificacion=42"; every failure here uses the generic
        /// GetElementoError message.
        /// </summary>
        public async Task<RootObject<Notificacion>> GetAsync(long idNotificacion)
        {
            var res = new RootObject<Notificacion>();
            var client = new System.Net.Http.HttpClient();

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            try
            {

                var uri = new Uri(string.Format(Settings.ApiUri + ApiControllerName + "?idNotificacion={0}", idNotificacion));
                using (var response = await client.GetAsync(uri))
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var items = JsonConvert.DeserializeObject<RootObject<Notificacion>>(content);
                    if (items != null)
                    {
                        res = items;
                    }
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetElementoError;
                    } // End if(items!=null)
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetElementoError;
                } // End if(response.IsSuccessStatusCode)
            }
            catch (Exception ex)
            {
                res.Error = true;
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            } // End try / catch
            finally
            {
                client.Dispose();
            }

            return res;
        } // End Task<RootObject<Notificacion>> GetAsync(long idNotificacion)

        public async Task<RootObject<long>> DeleteAsync(long id)
        {
            // This class adds no headers or error handling of its own here; the request is built
            // by ModelBase from the controller name and the values dictionary.
            var apiModel = new ModelBase<long>(ApiControllerName);
            var values = new Dictionary<string, object>
            {
                { "id", id }
            };

            return await apiModel.DeleteAsync(values);
        } // End Task<RootObject<long>> DeleteAsync(long id)
    }  // End class
}
