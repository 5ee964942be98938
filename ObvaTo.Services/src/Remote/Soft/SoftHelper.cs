/*
 * Asks a remote update service whether a newer build exists for the described product. CheckUpdate
 * serializes the request as JSON and POSTs it through RemoteHelper to each URL in turn. The first
 * non-null reply is deserialized and returned. If no URL answers, or any error other than
 * cancellation occurs, the result is null; cancellation is rethrown. A certificate check is
 * installed process-wide for the call and removed in finally.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace ObvaTo.Services.Remote.Soft
{
    public static class SoftHelper
    {
        #region PRIVATE_METHODS
        /// <summary>
        /// Accepts a server certificate only when the platform reports no SSL policy errors.
        /// </summary>
        private static bool validarCertificado(object sender, X509Certificate certificado, X509Chain cadena, SslPolicyErrors sslErrores)
        {
            return sslErrores == SslPolicyErrors.None;
        }
        #endregion

        #region API_CALLS
        public static CheckUpdateResponseModel CheckUpdate(CheckUpdateRequestModel model, int timeOut, CancellationToken cancellationToken)
        {
            try
            {
                // ServicePointManager settings are process-wide, so they affect every
                // HttpWebRequest while set; finally resets the callback to null, not to any
                // earlier value.
                ServicePointManager.ServerCertificateValidationCallback = validarCertificado;
                ServicePointManager.CheckCertificateRevocationList = false;
                var urls = new string[]
                {
                    "https://api.vendor.example/soft/api/v1/update/check",
                };
                // A later URL is tried only when the earlier one gives null; with one entry the
                // loop runs once.
                foreach (var url in urls)
                {
                    var requestData = JsonConvert.SerializeObject(model);
                    var data = Encoding.UTF8.GetBytes(requestData);
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    RemoteHelper.SetProxy(request);
                    request.Method = "POST";
                    request.KeepAlive = false;
                    request.ContentType = "application/json; charset=UTF-8";
                    request.Accept = "application/json";
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                    // UTF-8 byte count, which differs from the character count for non-ASCII text.
                    request.ContentLength = data.Length;
                    var response = RemoteHelper.GetResponseAsync(request, timeOut, cancellationToken, data);
                    // A reply that is not valid JSON throws here and is turned into null by the
                    // catch below.
                    if (response != null)
                        return JsonConvert.DeserializeObject<CheckUpdateResponseModel>(response);
                }
                return null;
            }
            catch (Exception ex)
            {
                // throw if cancel
                if (VspCommonHelper.IsCancelException(ex))
                    throw;
                // else another exception
                return null;
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }
        #endregion
    }
}
