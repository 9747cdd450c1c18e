/*
 * Serializes the request with Json.NET, posts it, and reads the whole body before checking the
 * status, so both exception types carry the server's text. 401 and 403 become
 * ServiceAuthenticationException; any other non-success status becomes HttpRequestExceptionEx with
 * the code.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GarbeRo.Execptions;
using Newtonsoft.Json;

namespace GarbeRo.Services.WebService
{
    /// <summary>
    /// Posts a request as JSON and reads the JSON answer; an error status throws, and TaskHelper turns that
    /// into an error result.
    /// </summary>
    public class RequestProvider : IRequestProvider
    {
        /// <summary>
        /// One HttpClient is shared by every call and instance, so connections are reused.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        public async Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data)
        {
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            // ConfigureAwait(false) lets the rest of the method run off the caller's thread, so
            // callers must return to the UI thread before touching views.
            using (var response = await client.PostAsync(uri, content).ConfigureAwait(false))
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new ServiceAuthenticationException(body);
                }
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestExceptionEx(response.StatusCode, body);
                }
                return JsonConvert.DeserializeObject<TResult>(body);
            }
        }
    }
}
