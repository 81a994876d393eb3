/*
 * Reports this device's app usage for the signed-in member with a direct HttpClient POST to
 * AppMovilApi, bypassing ModelBase. The target is either ApiUri or VellaroApiUri, chosen by a
 * flag. Every outcome, including a failed status, an unreadable body or an exception, is turned
 * into a RootObject with Error set instead of being thrown.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using Newtonsoft.Json;

namespace DradeVo.App.Models
{
    public class HomeModel
    {
        const string ApiControllerName = "AppMovilApi";

        /// <summary>
        /// Tells the server the member uses the app on this device (platform, version, bluetooth);
        /// isVellaro sends it to the Vellaro server instead of the current one.
        /// </summary>
        public async Task<RootObject<bool>> UpdateIsAppMovilValidate(UpdateIsAppMovilVMResidente data, bool isVellaro)
        {
            var res = new RootObject<bool>();
            // The client is owned by this call and disposed in the finally block. A response
            // larger than the 256000-byte buffer makes the request fail and lands in the catch.
            var client = new HttpClient() { MaxResponseContentBufferSize = 256000 };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
            try
            {
                // Plain concatenation, so the base address must end with a slash for the
                // controller name to form its own path segment.
                var uri = (isVellaro ? Settings.VellaroApiUri : Settings.ApiUri) + ApiControllerName;
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                var response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    // A body that deserializes to null, such as the literal null, would otherwise
                    // return null; it becomes the generic error instead.
                    res = JsonConvert.DeserializeObject<RootObject<bool>>(await response.Content.ReadAsStringAsync()) ?? new RootObject<bool> { Error = true, ErrorDescription = Messages.GetGenericError };
                }
                else
                {
                    res.Error = true;
                    res.ErrorDescription = Messages.GetGenericError;
                }
            }
            catch (Exception ex)
            {
                res.Error = true;
                // Connection and DNS failures are recognized by searching the exception text, so
                // they get the localized ConnectFailure message; any other exception shows its raw
                // message.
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
