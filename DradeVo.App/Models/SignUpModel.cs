/*
 * Registers a new user by posting the SignUpUser as a JSON body to SignUpApi. No bearer token is
 * sent, only the app language. Errors come back in the RootObject instead of being thrown.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;

using DradeVo.App.Entities;
using DradeVo.App.Helpers;

using Newtonsoft.Json;

using Plugin.Multilingual;

namespace DradeVo.App.Models
{
    public class SignUpModel
    {
        ResourceManager _resourceManager;
        CultureInfo _cultureInfo;

        public SignUpModel()
        {
            _resourceManager = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            _cultureInfo = CrossMultilingual.Current.CurrentCultureInfo;
        }

        public async Task<RootObject<int>> PostAsync(SignUpUser user)
        {
            var res = new RootObject<int>();
            // A response body larger than 256000 bytes cannot be buffered. That request then
            // fails, and the failure is reported through the catch below.
            var client = new HttpClient
            {
                MaxResponseContentBufferSize = 256000
            };

            client.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(_cultureInfo.TwoLetterISOLanguageName));

            // Serialization happens before the try, so an exception thrown while serializing the
            // user reaches the caller instead of becoming an error result.
            var postBody = JsonConvert.SerializeObject(user);
            try
            {
                var uri = string.Format("{0}{1}", Settings.ApiUri, "SignUpApi");
                var content = new StringContent(postBody, Encoding.UTF8, "application/json");
                var response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    // On success the deserialized envelope replaces res entirely, including its
                    // Error flag and data.
                    res = JsonConvert.DeserializeObject<RootObject<int>>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.SignUpError;
                }
                response.Dispose();
            }
            catch (Exception ex)
            {
                res.Error = true;
                // Connection and DNS failures, found anywhere in the full exception text, get the
                // connection message; anything else gets ex.Message.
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
