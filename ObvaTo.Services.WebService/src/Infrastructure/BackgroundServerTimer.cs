/*
 * Runs a Timer callback once right after construction and then every hour. OnResponse is an async
 * callback that expects the WebRequest as its state, and each time it runs it raises WeatherGetted
 * with the current Weather object. Dispose stops the timer.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using ObvaTo.Services.WebService.AppEventArgs;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Services.WebService.Infrastructure
{
    public class BackgroundServerTimer : IDisposable
    {
        /// <summary>
        /// Timer period in milliseconds: 3 600 000 ms is one hour.
        /// </summary>
        const int Interval = 3600000;
        internal event EventHandler<WeatherEventArgs> WeatherGetted;
        private Timer _timer;
        private ServerSettings Settings { get; } = new ServerSettings();

        internal JObject Weather { get; private set; } = new JObject();

        public BackgroundServerTimer()
        {
            // A due time of 0 starts the first callback at once on a thread-pool thread, rather
            // than after the first hour.
            _timer = new Timer(GetWeather, null, 0, Interval);
        }

        private void GetWeather(object obj)
        {
        }

        private void OnResponse(IAsyncResult asyncResult)
        {
            try
            {
                var request = (WebRequest)asyncResult.AsyncState;
                var response = request.EndGetResponse(asyncResult);

                using (new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                }
            }
            catch (WebException)
            {
                // A failed request leaves an empty object in Weather, not the previous value.
                Weather = new JObject();
            }
            finally
            {
                // Because this runs in finally, subscribers hear from every response, whether it
                // succeeded or threw. For any exception other than WebException, the event fires
                // before that exception propagates.
                WeatherGetted?.Invoke(this, new WeatherEventArgs(Weather));
            }
        }
        ~BackgroundServerTimer()
        {
            // The finalizer passes false so that it never touches _timer.
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer?.Dispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Explicit disposal has already released the timer, so the finalizer run is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
