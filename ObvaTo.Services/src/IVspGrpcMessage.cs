using Google.Protobuf;

namespace ObvaTo.Services
{
    /// <summary>
    /// Header and payload fields shared by the request and response messages of the gRPC contract.
    /// </summary>
    public interface IVspGrpcMessage
    {
        VspMessageEndPointTypeEnum SenderType { get; set; }
        int SenderSystemNodeId { get; set; }
        VspMessageEndPointTypeEnum RecipientType { get; set; }
        int RecipientSystemNodeId { get; set; }
        ByteString DataIdent { get; set; }
        VspGrpcHeaderDataCodec DataCodec { get; set; }
        ByteString Data { get; set; }
    }

    public sealed partial class VspGrpcRequest : IVspGrpcMessage
    {
    }

    public sealed partial class VspGrpcResponse : IVspGrpcMessage
    {
        public VspGrpcResponse(VspMessageEndPointTypeEnum senderType, int senderSystemNodeId, VspMessageEndPointTypeEnum recipientType, int recipientSystemNodeId, VspGrpcErrorType errorType, int? errorCode, string errorMessage)
            : this()
        {
            SenderType = senderType;
            SenderSystemNodeId = senderSystemNodeId;
            RecipientType = recipientType;
            RecipientSystemNodeId = recipientSystemNodeId;
            ErrorType = errorType;
            ErrorCode = errorCode;
            if (errorMessage != null) ErrorMessage = ByteString.CopyFromUtf8(errorMessage);
        }

        /// <summary>
        /// Sets the result code of the content (read back by HandleError/HasError).
        /// </summary>
        public void SetResult(ObvaTo.Data.ErrorEnum error)
        {
            ErrorType = VspGrpcErrorType.SpResult;
            ErrorCode = (int)error;
        }

        /// <summary>
        /// Sets an error code (HandleError throws with its description).
        /// </summary>
        public void SetError(ObvaTo.Data.ErrorEnum error)
        {
            ErrorType = VspGrpcErrorType.SpError;
            ErrorCode = (int)error;
        }
    }

    /// <summary>
    /// A party that takes a request message and returns the response (a client channel or a service).
    /// </summary>
    public interface IVspService
    {
        VspGrpcResponse Request(VspGrpcRequest request, System.Threading.CancellationToken cancellationToken);
    }
}

namespace ObvaTo.Services
{
    public static class VspGrpcChannelExtensions
    {
        /// <summary>
        /// Closes the client channel; errors while closing are dropped (as for sockets in ServiceHelper.CloseSafely).
        /// </summary>
#if NETFRAMEWORK
        public static void CloseSafely(this Grpc.Core.Channel channel)
        {
            try { channel.ShutdownAsync().Wait(); }
            catch { }
        }
#else
        public static void CloseSafely(this Grpc.Net.Client.GrpcChannel channel)
        {
            try { channel.Dispose(); }
            catch { }
        }
#endif
    }
}
