/*
 * Wraps one API controller for a reply type T. GetAsync, PostAsync, PutAsync and DeleteAsync all
 * go through SendAsync, which builds the URL from a base, the controller name and an escaped query
 * string. Every request carries the Settings.Token bearer and the UI language, and the JSON reply
 * is read as RootObject<T>. Failures are not thrown to the caller: they come back as a RootObject
 * with Error set and ErrorDescription filled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DradeVo.App.Helpers;
using DradeVo.App.Models;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class ModelBase<T>
    {
        readonly string _controllerName;
        readonly long _maxResponseBufferSize;

        /// <summary>
        /// maxResponseBufferSize caps how many response bytes the HttpClient buffers: 256000 by
        /// default, while OfflineHelpers passes 2560000. A larger reply makes the request fail, and
        /// SendAsync reports that as an error result.
        /// </summary>
        public ModelBase(string controllerName, long maxResponseBufferSize = 256000)
        {
            _controllerName = controllerName;
            _maxResponseBufferSize = maxResponseBufferSize;
        }

        /// <summary>
        /// Only GET accepts a different base URI; the other verbs always use Settings.ApiUri.
        /// </summary>
        public Task<RootObject<T>> GetAsync(Dictionary<string, object> parametros, string baseUri = null)
        {
            return SendAsync(HttpMethod.Get, null, parametros, baseUri);
        }

        public Task<RootObject<T>> PostAsync(object body, Dictionary<string, object> parametros = null)
        {
            return SendAsync(HttpMethod.Post, body, parametros, null);
        }

        public Task<RootObject<T>> PutAsync(object body, Dictionary<string, object> parametros = null)
        {
            return SendAsync(HttpMethod.Put, body, parametros, null);
        }

        public Task<RootObject<T>> DeleteAsync(Dictionary<string, object> parametros)
        {
            return SendAsync(HttpMethod.Delete, null, parametros, null);
        }

        async Task<RootObject<T>> SendAsync(HttpMethod method, object body, Dictionary<string, object> parametros, string baseUri)
        {
            // Starts as an empty result so that every path below returns a non-null object.
            RootObject<T> result = new RootObject<T>();

            HttpClient client = new HttpClient();
            client.MaxResponseContentBufferSize = _maxResponseBufferSize;
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            // The two-letter code of CurrentUICulture, such as es or en, goes in Accept-Language.
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName));

            try
            {
                // Joins the parts with no separator, so the base must end with a slash. For
                // example, a base ending in api/, the controller PolizasApi and nombre "a b" give
                // …api/PolizasApi?nombre=a%20b.
                string url = (string.IsNullOrEmpty(baseUri) ? Settings.ApiUri : baseUri) + _controllerName + BuildQuery(parametros);
                var request = new HttpRequestMessage(method, new Uri(url));
                // A null body sends no content; any other body is serialized to UTF-8 JSON.
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                }

                var response = await client.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string resultado = await response.Content.ReadAsStringAsync();
                    var resultGet = JsonConvert.DeserializeObject<RootObject<T>>(resultado);
                    // A reply body of literal null, or an empty one, deserializes to null and is
                    // reported as the generic error.
                    if (resultGet != null)
                    {
                        result = resultGet;
                    }
                    else
                    {
                        result.Error = true;
                        result.ErrorDescription = Messages.GetGenericError;
                    }
                }
                else
                {
                    // Non-success statuses keep no server detail; only the generic message is
                    // returned.
                    result.Error = true;
                    result.ErrorDescription = Messages.GetGenericError;
                }
            }
            catch (Exception ex)
            {
                result.Error = true;
                // Connection and DNS failures are recognized by searching the exception text for
                // those two tokens, and they get Messages.ConnectFailure. Any other exception,
                // such as malformed JSON or a bad URL, returns its own Message.
                result.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                // The client is created for each call and disposed here whether or not the request
                // succeeded.
                client.Dispose();
            }
            return result;
        }

        static string BuildQuery(Dictionary<string, object> parametros)
        {
            // Null or empty parameters add nothing, not even the question mark.
            if (parametros == null || parametros.Count == 0)
                return string.Empty;

            // Keys and values are each percent-escaped, in the dictionary's enumeration order. A
            // null value becomes empty, so a=null and b=2 give ?a=&b=2.
            return "?" + string.Join("&", parametros.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value?.ToString() ?? string.Empty)));
        }
    }
}
