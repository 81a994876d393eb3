/*
 * Reads area data from the server's web API: the full area list, area schedules filtered by day,
 * area and date, a single area, the schedules of one area, and the areas of one zone. The first
 * four methods each build their own HttpClient, add a bearer token from Settings.Token and an
 * Accept-Language header from the culture stored by the constructor, send a GET, and deserialize
 * the JSON body into a RootObject. None of them throws to the caller. A failure sets Error and
 * ErrorDescription on the returned object. The zone query hands the whole request to ModelBase.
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
    class AreasModel
    {
        ResourceManager _resourceManager;
        CultureInfo _cultureInfo;

        public AreasModel()
        {
            // Looks up strings in the AppResources resource set, found in the assembly that
            // contains TranslateExtension.
            _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            // The culture is read once, here, and every request sent by this instance reuses it
            // for its Accept-Language header.
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }


        /// <summary>
        /// Gets every area from AreasApi with no query parameters. The result starts as an empty
        /// RootObject. A non-null payload replaces it whole, so in that case Error and
        /// ErrorDescription are whatever the server sent.
        /// </summary>
        public async Task<RootObject<List<Areas>>> GetListAsync()
        {
            RootObject<List<Areas>> result = new RootObject<List<Areas>>();

            // A new client is made for each call and disposed in the finally block, whether the
            // request succeeds or throws.
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            // Only the two-letter language code is sent, for example "es" for an es-MX culture.
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));

            try
            {
                string url = Settings.ApiUri + "AreasApi";
                // Formatting with "{0}" leaves the string unchanged. The Uri constructor throws on
                // a malformed address, and the catch below turns that into ex.Message.
                var uri = new Uri(string.Format("{0}", url));
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string resultado = await response.Content.ReadAsStringAsync();
                    // Json.NET returns null for an empty body or a literal null, which is handled
                    // below. Malformed JSON throws instead and ends in the catch block.
                    var resultGet = JsonConvert.DeserializeObject<RootObject<List<Areas>>>(resultado);
                    if (resultGet != null)
                    {
                        result = resultGet;
                    }
                    else
                    {
                        // A successful status with no usable payload is reported with the same
                        // message as an HTTP failure.
                        result.Error = true;
                        result.ErrorDescription = Messages.GetAreasListError;
                    }
                }
                else
                {
                    // Any non-success status, such as 404 or 500, gives the generic list error.
                    // The response body is not read.
                    result.Error = true;
                    result.ErrorDescription = Messages.GetAreasListError;
                }
            }

            catch (Exception ex)
            {
                result.Error = true;
                // Network failures are recognised by searching the full exception text for the
                // WebExceptionStatus names ConnectFailure or NameResolutionFailure. That text
                // includes the type name, message, inner exceptions and stack trace. A match gives
                // the localized connection message, and any other failure shows the raw exception
                // message.
                result.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Gets area schedules for one day, area and date from AreasApi. The values are
        /// concatenated straight into the query without URL encoding, so fecha must already be safe
        /// in a query string. For example, idDia 3, idArea 7 and fecha "x" give ApiUri +
        /// "AreasApi?idDia=3&amp;idArea=7&amp;fecha=x".
        /// </summary>
        public async Task<RootObject<List<AreasHorario>>> GetListAsync(int idDia, int idArea, string fecha)
        {
            RootObject<List<AreasHorario>> result = new RootObject<List<AreasHorario>>();

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));

            try
            {
                string url = Settings.ApiUri + "AreasApi" + "?idDia=" + idDia + "&idArea=" + idArea + "&fecha=" + fecha;
                var uri = new Uri(string.Format("{0}", url));
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string resultado = await response.Content.ReadAsStringAsync();
                    var resultGet = JsonConvert.DeserializeObject<RootObject<List<AreasHorario>>>(resultado);
                    if (resultGet != null)
                    {
                        result = resultGet;
                    }
                    else
                    {
                        result.Error = true;
                        result.ErrorDescription = Messages.GetAreasHorarioListError;
                    }
                }
                else
                {
                    result.Error = true;
                    result.ErrorDescription = Messages.GetAreasHorarioListError;
                }
            }

            catch (Exception ex)
            {
                result.Error = true;
                result.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Gets a single area as AreasApi?idArea=n. This is the same controller as the list calls,
        /// told apart only by the query parameter.
        /// </summary>
        public async Task<RootObject<Areas>> GetAsync(int idArea)
        {
            RootObject<Areas> result = new RootObject<Areas>();

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));

            try
            {
                string url = Settings.ApiUri + "AreasApi" + "?idArea=" + idArea;
                var uri = new Uri(string.Format("{0}", url));
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string resultado = await response.Content.ReadAsStringAsync();
                    var resultGet = JsonConvert.DeserializeObject<RootObject<Areas>>(resultado);
                    if (resultGet != null)
                    {
                        result = resultGet;
                    }
                    else
                    {
                        result.Error = true;
                        result.ErrorDescription = Messages.GetAreaError;
                    }
                }
                else
                {
                    result.Error = true;
                    result.ErrorDescription = Messages.GetAreaError;
                }
            }

            catch (Exception ex)
            {
                result.Error = true;
                result.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return result;
        }

        /// <summary>
        /// This overload takes only an area id and calls a different controller, HorariosAreaApi,
        /// yet returns the same schedule type as the three-argument overload. Which one runs
        /// depends only on how many arguments are passed.
        /// </summary>
        public async Task<RootObject<List<AreasHorario>>> GetListAsync(int idArea)
        {
            RootObject<List<AreasHorario>> result = new RootObject<List<AreasHorario>>();

            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            client.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));

            try
            {
                string url = Settings.ApiUri + "HorariosAreaApi" + "?idArea=" + idArea;
                var uri = new Uri(string.Format("{0}", url));
                var response = await client.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    string resultado = await response.Content.ReadAsStringAsync();
                    var resultGet = JsonConvert.DeserializeObject<RootObject<List<AreasHorario>>>(resultado);
                    if (resultGet != null)
                    {
                        result = resultGet;
                    }
                    else
                    {
                        result.Error = true;
                        result.ErrorDescription = Messages.GetAreasHorarioListError;
                    }
                }
                else
                {
                    result.Error = true;
                    result.ErrorDescription = Messages.GetAreasHorarioListError;
                }
            }

            catch (Exception ex)
            {
                result.Error = true;
                result.ErrorDescription = ex.ToString().Contains("ConnectFailure") || ex.ToString().Contains("NameResolutionFailure") ? Messages.ConnectFailure : ex.Message;
            }
            finally
            {
                client.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Hands the request to ModelBase for AreasApi with idZona as its only parameter. Headers
        /// and error handling here belong to ModelBase, so the culture stored by this class's
        /// constructor is not passed into this call.
        /// </summary>
        public async Task<RootObject<List<Areas>>> GetListAreasByZonaAsync(int idZona)
        {
            ModelBase<List<Areas>> model = new ModelBase<List<Areas>>("AreasApi", 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("idZona", idZona);
            return await model.GetAsync(parameteres);
        }
    }
}
