/*
 * Calls the remote measurement service over WCF. Each public method passes its string argument
 * through the ClientBase channel and returns the string reply unchanged, so the request and
 * response formats are set by callers and the service. The constructor picks a plain or HTTPS
 * basic binding from the URL, and GetBinding builds it with very large message limits.
 * MeasurePointListGetAsync is the only asynchronous member and runs the blocking call on the
 * thread pool.
 */
using System.Threading.Tasks;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ObvaTo.Services.Extension.Itb
{
    public class ExtentionWcfClient : ClientBase<IWcfService>, IExtentionClient
    {
        public ExtentionWcfClient(string url) : base(GetBinding(url.StartsWith("https://")), new EndpointAddress(url)) { }

        public string CalculatedMeasurementsGet(string iParameters)
        {
            return Channel.CalculatedMeasurementsGet(iParameters);
        }

        public string MeasurementsGet(string iParameters)
        {
            return Channel.MeasurementsGet(iParameters);
        }

        public string NSGet(string iParameters)
        {
            return Channel.NSGet(iParameters);
        }

        public string MeasurePointListGet(string iParameters)
        {
            return Channel.MeasurePointListGet(iParameters);
        }

        /// <summary>
        /// Both binding types derive from HttpBindingBase, so the settings below are applied once
        /// for either.
        /// </summary>
        private static Binding GetBinding(bool isHttps)
        {
            HttpBindingBase binding;
            if (!isHttps)
                binding = new BasicHttpBinding();
            else
                binding = new BasicHttpsBinding();
            binding.MaxBufferPoolSize = 0;
            // Size limits are raised to int.MaxValue so that large replies are not rejected; with
            // buffered transfer, each whole message is held in memory.
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.TransferMode = TransferMode.Buffered;
            // MaxValue timeouts leave calls with no time limit imposed by the binding.
            binding.ReceiveTimeout = System.TimeSpan.MaxValue;
            binding.SendTimeout = System.TimeSpan.MaxValue;
            // The system default proxy is bypassed, so requests go straight to the endpoint.
            binding.UseDefaultWebProxy = false;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            return binding;
        }

        public async Task<string> MeasurePointListGetAsync(string iParameters)
        {
            // Task.Run keeps a thread pool thread blocked for the whole synchronous call; await
            // only unwraps the result.
            return await Task.Run(() => this.MeasurePointListGet(iParameters));
        }

        public string UpdateMeasurePoint(string iParameters)
        {
            return Channel.UpdateMeasurePoint(iParameters);
        }

        public string ArchiveStatisticGet(string iParameters)
        {
            return Channel.ArchiveStatisticGet(iParameters);
        }

        public string EquipSettingsListGet(string iParameters)
        {
            return Channel.EquipSettingsListGet(iParameters);
        }

        public string EquipsGet(string iParameters)
        {
            return Channel.EquipsGet(iParameters);
        }

        public string MeteringPointDefinesGet(string iParameters)
        {
            return Channel.MeteringPointDefinesGet(iParameters);
        }

        public string UpdateMeasurePointShutdown(string iParameters)
        {
            return Channel.UpdateMeasurePointShutdown(iParameters);
        }

        public string MeasurePointShutdownGet(string iParameters)
        {
            return Channel.MeasurePointShutdownGet(iParameters);
        }

        public string UpdateMeasurePointUnserviceability(string iParameters)
        {
            return Channel.UpdateMeasurePointUnserviceability(iParameters);
        }

        public string MeasurePointUnserviceabilityGet(string iParameters)
        {
            return Channel.MeasurePointUnserviceabilityGet(iParameters);
        }
    }
}
