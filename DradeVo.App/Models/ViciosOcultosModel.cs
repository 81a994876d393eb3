/*
 * Talks to the ViciosOcultosControllerApi endpoint to fetch zone data, list and load incidents,
 * create incidents and post status or message updates. Some methods build their own HttpClient
 * with a bearer token from Settings.Token and an Accept-Language taken from the culture captured
 * at construction; the rest delegate to ModelBase. The hand-written calls fold HTTP failures and
 * exceptions raised inside their try into the RootObject's Error and ErrorDescription instead of
 * throwing.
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
    class ViciosOcultosModel
    {
        ResourceManager _resourceManager;
        CultureInfo _cultureInfo;

        public ViciosOcultosModel()
        {
            _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            // Read once here, so a language change made later does not alter the Accept-Language
            // this instance sends.
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        /// <summary>
        /// Zone data comes through ModelBase with an empty parameter dictionary; this overload
        /// differs from GetAsync(long) only by taking no argument.
        /// </summary>
        public async Task<RootObject<ZonasCasaFallas>> GetAsync()
        {
            var model = new ModelBase<ZonasCasaFallas>("ViciosOcultosControllerApi", 2560000);
            var parametros = new Dictionary<string, object>
            {
            };
            return await model.GetAsync(parametros, "");
        }

        /// <summary>
        /// Defaults request the first page of ten items; e.g. page 2 with pageSize 10 appends
        /// ?page=2&amp;pageSize=10 after the controller name.
        /// </summary>
        public async Task<RootObject<List<IncidenteVicioOculto>>> GetListAsync(int page = 0, int pageSize = 10)
        {
            RootObject<List<IncidenteVicioOculto>> res = new RootObject<List<IncidenteVicioOculto>>();
            var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue
                ("Bearer", Settings.Token);
            // Only the two-letter language is sent, e.g. "es" for a Spanish culture such as es-MX.
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            try
            {
                // Settings.ApiUri is joined to the controller name with no separator, so it must
                // end with a slash.
                var uri = new Uri(string.Format("{0}{1}?page={2}&pageSize={3}", Settings.ApiUri, "ViciosOcultosControllerApi", page, pageSize));
                using (var response = await client.GetAsync(uri))
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    var listado = JsonConvert.DeserializeObject<RootObject<List<IncidenteVicioOculto>>>(content);
                    // A body of literal null deserializes to null; that case and any non-success
                    // status both return the same list error message.
                    if (listado != null)
                    {
                        res = listado;
                    }
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetIncidentesListError;
                    }
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetIncidentesListError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                // ex.ToString() includes inner exceptions, so a connection or DNS failure nested
                // inside an HttpRequestException still maps to Messages.ConnectFailure; any other
                // exception surfaces its own Message.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                // The client is disposed in finally so it is released on success, error status and
                // exception alike.
                client.Dispose();
            }
            return res;
        }

        /// <summary>
        /// Loads one incident by id as a query parameter; it follows the same success, null-body
        /// and exception handling as GetListAsync but reports Messages.GetIncidenteError.
        /// </summary>
        public async Task<RootObject<IncidenteVicioOculto>> GetAsync(long idIncidente)
        {
            RootObject<IncidenteVicioOculto> res = new RootObject<IncidenteVicioOculto>();
            var client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue
                ("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            try
            {
                var uri = new Uri(string.Format("{0}{1}?idIncidente={2}", Settings.ApiUri, "ViciosOcultosControllerApi", idIncidente));
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    var listado = JsonConvert.DeserializeObject<RootObject<IncidenteVicioOculto>>(content);
                    if (listado != null)
                    {
                        res = listado;
                    }
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetIncidenteError;
                    }
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetIncidenteError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return res;
        }

        /// <summary>
        /// Serializes the incident to JSON and posts it as the request body; the int result comes
        /// from the server's RootObject.
        /// </summary>
        public async Task<RootObject<int>> PostAsync(IncidenteApp incidente)
        {
            RootObject<int> res = new RootObject<int>();
            // Response bodies are capped at 1024 * 250 = 256,000 bytes; a larger reply raises an
            // exception that the catch below turns into an error result.
            var client = new HttpClient() { MaxResponseContentBufferSize = 1024 * 250 };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue
                ("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));

            // Serialization happens before the try, so a failure here propagates to the caller
            // instead of becoming an error result.
            var json = JsonConvert.SerializeObject(incidente);

            try
            {
                var uri = string.Format("{0}{1}", Settings.ApiUri, "ViciosOcultosControllerApi");
                var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                var response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    string resJSON = await response.Content.ReadAsStringAsync();
                    res = JsonConvert.DeserializeObject<RootObject<int>>(resJSON);
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.PostIncidenteError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return res;
        }

        /// <summary>
        /// Sends idIncidente and idEstatusCita through ModelBase with null as the first argument;
        /// the int second parameter is what separates this overload from the message overload
        /// below.
        /// </summary>
        public async Task<RootObject<int>> PostAsync(long idIncidente, int idEstatusCita)
        {
            var model = new ModelBase<int>("ViciosOcultosControllerApi", 2560000);
            var parametros = new Dictionary<string, object>
            {
                {"idIncidente", idIncidente },
                {"idEstatusCita", idEstatusCita },
            };
            return await model.PostAsync(null, parametros);
        }

        /// <summary>
        /// A call such as PostAsync(id, null) binds here, since null cannot convert to int.
        /// </summary>
        public async Task<RootObject<int>> PostAsync(long idIncidente, string mensaje)
        {
            var model = new ModelBase<int>("ViciosOcultosControllerApi", 2560000);
            var parametros = new Dictionary<string, object>
            {
                {"idIncidente", idIncidente },
                {"mensaje", mensaje },
            };
            return await model.PostAsync(null, parametros);
        }
    }
}
