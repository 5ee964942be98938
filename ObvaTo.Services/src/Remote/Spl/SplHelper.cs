/*
 * Client for the license service: registers and unregisters an instance and activates a license.
 * The base URL comes from an environment variable or a built-in default. Each public call installs
 * a process-wide certificate callback, turns off revocation checking, POSTs JSON through
 * RemoteHelper and clears the callback in finally. RegInstance and UnregInstance report only
 * whether a reply body arrived; ActivateLicense returns the parsed reply or null. Cancellation
 * exceptions are rethrown and other errors are swallowed.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace ObvaTo.Services.Remote.Spl
{
    public static class SplHelper
    {
        /// <summary>
        /// Read once when the type is first used, so later changes to the variable are ignored. A
        /// trailing slash is trimmed so paths starting with "/" don't produce "//".
        /// </summary>
        private static readonly string BaseUrl = (Environment.GetEnvironmentVariable("OBVATO_SPLURL") ?? "https://api.vendor.example/spl").TrimEnd('/');
        #region PRIVATE_METHODS
        /// <summary>
        /// Accepts a server certificate only when the platform reports no SSL policy errors.
        /// </summary>
        private static bool serverCertificateValidationCallback(object sender, X509Certificate certificado, X509Chain cadena, SslPolicyErrors sslErrores)
        {
            return sslErrores == SslPolicyErrors.None;
        }
        #endregion
        /// <summary>
        /// True only means a reply body came back; its content is not read.
        /// </summary>
        public static bool RegInstance(SpInstanceModel model, int timeOut, CancellationToken cancellationToken)
        {
            try
            {
                // Installed before the request and reset in finally, whatever the outcome.
                ServicePointManager.ServerCertificateValidationCallback = serverCertificateValidationCallback;
                ServicePointManager.CheckCertificateRevocationList = false;

                return SendInstanceInternal(BaseUrl + "/api/v1/data/regInstance", model, timeOut, cancellationToken);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }

        }
        /// <summary>
        /// Gives the same true/false meaning as RegInstance.
        /// </summary>
        public static bool UnregInstance(SpInstanceModel model, int timeOut, CancellationToken cancellationToken)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = serverCertificateValidationCallback;
                ServicePointManager.CheckCertificateRevocationList = false;

                return SendInstanceInternal(BaseUrl + "/api/v1/data/regInstance", model, timeOut, cancellationToken);
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }
        /// <summary>
        /// Shared sender for both instance calls. An empty reply body still counts as success,
        /// because ReadToEnd returns "" rather than null; any failure other than cancellation gives
        /// false.
        /// </summary>
        private static bool SendInstanceInternal(string url, SpInstanceModel model, int timeOut, CancellationToken cancellationToken)
        {
            try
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
                request.ContentLength = data.Length;
                var response = RemoteHelper.GetResponseAsync(request, timeOut, cancellationToken, data);
                return response != null;
            }
            catch (Exception ex)
            {
                // throw if cancel
                if (VspCommonHelper.IsCancelException(ex))
                    throw;
                // else another exception
                return false;
            }
        }
        /// <summary>
        /// The inner catch swallows failures other than cancellation and falls through to null; the
        /// outer finally always clears the callback, even when cancellation propagates.
        /// </summary>
        public static SpActivateResponseModel ActivateLicense(SpActivateRequestModel model, int timeOut, CancellationToken cancellationToken)
        {
            try
            {
                ServicePointManager.ServerCertificateValidationCallback = serverCertificateValidationCallback;
                ServicePointManager.CheckCertificateRevocationList = false;

                var url = BaseUrl + "/api/v1/data/activateLicense";

                try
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
                    request.ContentLength = data.Length;
                    var response = RemoteHelper.GetResponseAsync(request, timeOut, cancellationToken, data);
                    // A reply that is the JSON literal null also yields null; a reply that is not
                    // valid JSON throws and is caught below.
                    if (response != null)
                        return JsonConvert.DeserializeObject<SpActivateResponseModel>(response);
                }
                catch (Exception ex)
                {
                    // throw if cancel
                    if (VspCommonHelper.IsCancelException(ex))
                        throw;
                    // else another exception
                }
                // Reached when no reply arrived or an error other than cancellation was swallowed.
                return null;
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }
    }
}
