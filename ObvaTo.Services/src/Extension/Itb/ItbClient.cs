/*
 * Wraps the IWcfService contract as a WCF client whose two methods forward a string parameter to
 * the channel and return its string reply, and builds a basic HTTP binding for it.
 */
namespace ObvaTo.Services.Extension.Itb
{
    public class ItbClient : System.ServiceModel.ClientBase<IWcfService>, IWcfService
    {
        public string MeasurementsGet(string iParameters)
        {
            // Здесь используется синхронный вызов
            return this.Channel.MeasurementsGet(iParameters);
        }
        public string NSGet(string iParameters)
        {
            return this.Channel.NSGet(iParameters);
        }
        /// <summary>
        /// Builds a buffered binding with buffer pooling off, buffer and received-message limits at
        /// the Int32 maximum and unbounded send and receive timeouts, so large replies are accepted
        /// and calls may wait indefinitely; the default web proxy is bypassed.
        /// </summary>
        public static System.ServiceModel.BasicHttpBinding GetBinding()
        {
            System.ServiceModel.BasicHttpBinding binding = new System.ServiceModel.BasicHttpBinding();
            binding.MaxBufferPoolSize = 0;
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxReceivedMessageSize = 2147483647;
            binding.TransferMode = System.ServiceModel.TransferMode.Buffered;
            binding.ReceiveTimeout = System.TimeSpan.MaxValue;
            binding.SendTimeout = System.TimeSpan.MaxValue;
            binding.UseDefaultWebProxy = false;
            return binding;
        }
    }
}
