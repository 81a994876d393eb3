/*
 * Reads service listings from ServiciosApi, either one page of a classification or a single
 * service by id. Each call creates and disposes its own HttpClient with the stored bearer token.
 * Failures are folded into the returned RootObject's Error and ErrorDescription instead of being
 * thrown. The culture is read once when the instance is created.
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
    class ServiciosModel
    {
        ResourceManager _resourceManager;
        CultureInfo _cultureInfo;
        public ServiciosModel()
        {
            _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        /// <summary>
        /// Paging values go into the query string as given. For example, idClasificacion 3 with the
        /// defaults becomes "ServiciosApi?idClasificacion=3&amp;page=0&amp;pageSize=10".
        /// </summary>
        public async Task<RootObject<List<Servicios>>> GetListAsync(long idClasificacion, int page = 0, int pageSize = 10)
        {
            var res = new RootObject<List<Servicios>>();
            var client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));
            try
            {
                var uri = new Uri(string.Format("{0}{1}?idClasificacion={2}&page={3}&pageSize={4}", Settings.ApiUri, "ServiciosApi", idClasificacion, page, pageSize));
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // On a 2xx status the server's envelope replaces res. A null result from an
                    // empty or "null" body is turned into the list error.
                    var respuestaApi = JsonConvert.DeserializeObject<RootObject<List<Servicios>>>(await response.Content.ReadAsStringAsync());
                    if (respuestaApi != null)
                        res = respuestaApi;
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetServiciosListError;
                    }
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetServiciosListError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                // A connect or name resolution failure anywhere in the exception chain maps to the
                // connection message; any other exception shows its own message.
                res.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return res;
        }

        /// <summary>
        /// Sends the id as "?id=" on the same controller. Unlike the list call, it adds no
        /// Accept-Language header.
        /// </summary>
        public async Task<RootObject<Servicios>> GetAsync(long idServicio)
        {
            var res = new RootObject<Servicios>();
            var client = new HttpClient();

            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", Settings.Token);

            try
            {
                var uri = new Uri(string.Format("{0}{1}?id={2}", Settings.ApiUri, "ServiciosApi", idServicio));
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    // A null envelope is reported with the single-service message rather than the
                    // list message.
                    var respuestaApi = JsonConvert.DeserializeObject<RootObject<Servicios>>(await response.Content.ReadAsStringAsync());
                    if (respuestaApi != null)
                        res = respuestaApi;
                    else
                    {
                        res.Error = true;
                        res.ErrorDescription = Messages.GetServicioError;
                    }
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetServicioError;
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
    }
}
