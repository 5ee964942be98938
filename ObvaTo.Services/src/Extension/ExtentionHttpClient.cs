/*
 * Sends named operations to an HTTP service as POST requests and returns the reply text. Each
 * public method passes its own name as the relative path and the caller's string as the body to
 * RequestAsync. RequestAsync appends the path to BaseUrl, sends the request and returns the body
 * on a success status; on any other status it throws with the status text and body joined. The
 * synchronous methods block on that same task. The class is itself the HttpClient, so every call
 * shares one client's settings, connections and disposal.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.Extension
{
    public class ExtentionHttpClient : HttpClient, IExtentionClient, IWcfService, IDisposable
    {
        #region PUBLIC_FIELDS
		/// <summary>
		/// Always ends with "/" after construction, so operation names can be appended with no
		/// separator.
		/// </summary>
		public string BaseUrl;
        #endregion

        #region CONSTRUCTORS
        public ExtentionHttpClient(string url)
        {
            BaseUrl = url;
            if (!BaseUrl.EndsWith("/"))
                BaseUrl += "/";
        }
        #endregion

        #region PRIVATE_METHODS
        /// <summary>
        /// Blocks until RequestAsync completes; GetAwaiter().GetResult() rethrows its exception
        /// itself rather than wrapped in an AggregateException.
        /// </summary>
        private string Request(string relativeUri, string postData)
        {
            return RequestAsync(relativeUri, postData).GetAwaiter().GetResult();
        }
        private async Task<string> RequestAsync(string relativeUri, string postData)
        {
            // Plain concatenation, so relativeUri is neither escaped nor checked.
            var uri = BaseUrl + relativeUri;
            var msg = new HttpRequestMessage(HttpMethod.Post, uri);
            // The caller's string is sent unchanged as a text body.
            msg.Content = new StringContent(postData);
            var response = await this.SendAsync(msg);

            if (response.IsSuccessStatusCode == true)
                return await response.Content.ReadAsStringAsync();

            // HttpResponseMessage.ToString gives the status code, reason phrase and headers, and
            // the body is added after a CRLF, so the server's own error text reaches the caller in
            // the exception message.
            var responseStatusString = response.ToString();
            var content = await response.Content.ReadAsStringAsync();

            throw new Exception(responseStatusString + "\r\n" + content);
        }
        #endregion

        #region PUBLIC_METHODS
        #region ASYNC_METHODS
        /// <summary>
        /// The only awaitable operation; it goes through the same RequestAsync as its synchronous
        /// twin below.
        /// </summary>
        public async Task<string> MeasurePointListGetAsync(string iParameters)
        {
            return await RequestAsync("MeasurePointListGet", iParameters);
        }
        #endregion

        #region SYNC_METHODS
        /// <summary>
        /// Each synchronous operation posts iParameters unchanged to the path named after the
        /// method and returns the raw reply body.
        /// </summary>
        public string ArchiveStatisticGet(string iParameters)
        {
            return Request("ArchiveStatisticGet", iParameters);
        }
        public string CalculatedMeasurementsGet(string iParameters)
        {
            return Request("CalculatedMeasurementsGet", iParameters);
        }
        public string EquipSettingsListGet(string iParameters)
        {
            return Request("EquipSettingsListGet", iParameters);
        }
        public string EquipsGet(string iParameters)
        {
            return Request("EquipsGet", iParameters);
        }
        public string MeasurementsGet(string iParameters)
        {
            return Request("MeasurementsGet", iParameters);
        }
        public string MeasurePointListGet(string iParameters)
        {
            return Request("MeasurePointListGet", iParameters);
        }
        public string MeteringPointDefinesGet(string iParameters)
        {
            return Request("MeteringPointDefinesGet", iParameters);
        }
        public string NSGet(string iParameters)
        {
            return Request("NSGet", iParameters);
        }
        public string UpdateMeasurePoint(string iParameters)
        {
            return Request("UpdateMeasurePoint", iParameters);
        }

        public string UpdateMeasurePointShutdown(string iParameters)
        {
            return Request("UpdateMeasurePointShutdown", iParameters);
        }
        #endregion

        #region NEW
        /// <summary>
        /// Same pattern as the methods above: the method name is the path and the reply is returned
        /// as text.
        /// </summary>
        public string MeasurePointShutdownGet(string iParameters)
        {
            return Request("MeasurePointShutdownGet", iParameters);
        }

        public string UpdateMeasurePointUnserviceability(string iParameters)
        {
            return Request("UpdateMeasurePointUnserviceability", iParameters);
        }

        public string MeasurePointUnserviceabilityGet(string iParameters)
        {
            return Request("MeasurePointUnserviceabilityGet", iParameters);
        }
        #endregion
        #endregion

    }
}
