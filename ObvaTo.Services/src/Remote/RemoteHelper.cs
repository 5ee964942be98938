/*
 * Provides shared plumbing for outgoing HttpWebRequest calls. SetProxy applies proxy settings from
 * the common configuration. GetResponseAsync writes a body and reads the text reply under a
 * timeout and a cancellation token. Callers set up the request, call SetProxy, then
 * GetResponseAsync, which gives null for any failed or non-OK outcome and lets only cancellation
 * errors escape.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ObvaTo.Services.Remote
{
    public static class RemoteHelper
    {
        #region APPLY_PROXY
        /// <summary>
        /// Reloads the configuration on every call, so changed settings apply to the next request.
        /// A set user name gives explicit credentials; otherwise the process's default credentials
        /// are used.
        /// </summary>
        public static void SetProxy(HttpWebRequest request)
        {
            VspGlobal.CommonConfiguration.Load();
            if (VspGlobal.CommonConfiguration.ProxySettings.UseProxy && !VspGlobal.CommonConfiguration.ProxySettings.Address.IsNullOrWhiteSpace())
            {
                request.Proxy = new WebProxy(VspGlobal.CommonConfiguration.ProxySettings.Address, VspGlobal.CommonConfiguration.ProxySettings.Port);
                if (!VspGlobal.CommonConfiguration.ProxySettings.UserName.IsNullOrWhiteSpace())
                    request.Proxy.Credentials = new NetworkCredential(VspGlobal.CommonConfiguration.ProxySettings.UserName, VspGlobal.CommonConfiguration.ProxySettings.UserPassword);
                else
                    request.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            else
            {
                // With no configured proxy the request keeps whatever proxy it already has and
                // only switches it to default credentials.
                if (request.Proxy != null)
                    request.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }
        }
        #endregion

        /// <summary>
        /// Blocks the caller until the reply, the timeout or cancellation, and returns the body
        /// text or null.
        /// </summary>
        internal static string GetResponseAsync(HttpWebRequest request, int timeout, CancellationToken cancellationToken, byte[] data)
        {
            // The send runs on a thread-pool task; passing the token to StartNew means a token
            // already cancelled stops the task before it starts.
            var mainTask = Task<string>.Factory.StartNew(() =>
            {
                if (cancellationToken.IsCancellationRequested)
                    return null;
                try
                {
                    // Writing the body sends it, so ContentLength must already equal data.Length.
                    using (var stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);
                    if (cancellationToken.IsCancellationRequested)
                        return null;
                    // GetResponse throws for error statuses, and the catch turns that into null; a
                    // success status other than 200 also gives null.
                    using (var response = (HttpWebResponse)request.GetResponse())
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            using (var stream = response.GetResponseStream())
                            using (var sr = new StreamReader(stream))
                                return sr.ReadToEnd();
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
            }, cancellationToken);
            // Example with timeout 5000: a reply after 1 s makes WaitAny return 0 and the body is
            // returned; no reply by 5 s returns 1, the request is aborted and null is returned.
            // Cancelling the token ends the delay early and takes the same abort path.
            var timeoutTask = Task.Delay(timeout, cancellationToken);
            if (Task.WaitAny(mainTask, timeoutTask) == 0)
                return mainTask.Result;
            // Aborting makes the blocked GetRequestStream or GetResponse throw inside the task,
            // whose catch returns null, so the background task also ends.
            request.Abort();
            return null;
        }
    }
}
