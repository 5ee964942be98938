/*
 * Provides the client side of the duplex IVspService contract: VspServiceClient forwards Request
 * calls to the channel, while VspServiceClientCallback owns that client and receives server
 * callbacks. Open must run before WrapChannel is usable; each server call to Response becomes a
 * ReceivedResponse event carrying the message. Dispose closes the channel through WcfHelper only
 * if Open created one.
 */
namespace ObvaTo.Services
{
    public class VspServiceClientResponseEventArgs : System.EventArgs
    {
        public VspMessage Message { get; private set; }
        public VspServiceClientResponseEventArgs(VspMessage message)
        {
            this.Message = message;
        }
    }
    /// <summary>
    /// Клиент службы передачи сообщений и состояний для СП
    /// </summary>
    public class VspServiceClient : System.ServiceModel.DuplexClientBase<IVspService>, IVspService
    {
        public VspServiceClient(System.ServiceModel.InstanceContext callbackContext, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
        : base(callbackContext, binding, remoteAddress)
        {
        }
        public DevExpress.Xpo.DB.OperationResult<VspMessage> Request(VspMessage message)
        {
            return Channel.Request(message);
        }
    }

    /// <summary>
    /// Клиент службы передачи сообщений и состояний для АРМ
    /// </summary>
    [System.ServiceModel.CallbackBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Reentrant, UseSynchronizationContext = false, AutomaticSessionShutdown = true)]
    public class VspServiceClientCallback : IVspServiceCallback, System.IDisposable
    {
        public VspServiceClient WrapChannel { get; private set; }
        public event VspServiceClientResponseEventHandler ReceivedResponse;

        public void Open(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
        {
            // The InstanceContext wraps this object, so Response callbacks sent by the server over
            // the new channel arrive here.
            System.ServiceModel.InstanceContext callbackContext = new System.ServiceModel.InstanceContext(this);
            this.WrapChannel = new VspServiceClient(callbackContext, binding, remoteAddress);
            this.WrapChannel.Open();
        }

        #region Члены IDispose
        public void Dispose()
        {
            if(this.WrapChannel!=null)
                WcfHelper.CloseSafely(this.WrapChannel);
        }
        #endregion

        #region Реализация обратного вызова
        /// <summary>
        /// With UseSynchronizationContext off and reentrant concurrency, this runs on a WCF thread
        /// rather than a UI thread, so handlers must marshal any UI work themselves.
        /// </summary>
        public void Response(VspMessage message)
        {
            this.OnResponse(message);
        }
        protected virtual void OnResponse(VspMessage message)
        {
            // With no subscribers the message is dropped.
            if (this.ReceivedResponse != null)
                this.ReceivedResponse(this, new VspServiceClientResponseEventArgs(message));
        }
        #endregion
    }
}
