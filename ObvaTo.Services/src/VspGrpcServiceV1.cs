#pragma warning disable 0414, 1591
#region Designer generated code

using System;
using System.Threading;
using System.Threading.Tasks;
using grpc = global::Grpc.Core;

namespace ObvaTo.Services {
  public static class VspGrpcServiceV1
  {
    static readonly string __ServiceName = "VspGrpcService.v1.VspGrpcServiceV1";

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ObvaTo.Services.VspGrpcRequest> __Marshaller_VspGrpcService_v1_VspGrpcRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ObvaTo.Services.VspGrpcRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::ObvaTo.Services.VspGrpcResponse> __Marshaller_VspGrpcService_v1_VspGrpcResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::ObvaTo.Services.VspGrpcResponse.Parser));

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ObvaTo.Services.VspGrpcRequest, global::ObvaTo.Services.VspGrpcResponse> __Method_RequestSS = new grpc::Method<global::ObvaTo.Services.VspGrpcRequest, global::ObvaTo.Services.VspGrpcResponse>(
        grpc::MethodType.DuplexStreaming,
        __ServiceName,
        "RequestSS",
        __Marshaller_VspGrpcService_v1_VspGrpcRequest,
        __Marshaller_VspGrpcService_v1_VspGrpcResponse);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::ObvaTo.Services.VspGrpcRequest, global::ObvaTo.Services.VspGrpcResponse> __Method_Request = new grpc::Method<global::ObvaTo.Services.VspGrpcRequest, global::ObvaTo.Services.VspGrpcResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Request",
        __Marshaller_VspGrpcService_v1_VspGrpcRequest,
        __Marshaller_VspGrpcService_v1_VspGrpcResponse);

    /// <summary>Base class for server-side implementations of VspGrpcServiceV1</summary>
    [grpc::BindServiceMethod(typeof(VspGrpcServiceV1), "BindService")]
    public abstract partial class VspGrpcServiceV1Base
    {

      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task RequestSS(grpc::IAsyncStreamReader<global::ObvaTo.Services.VspGrpcRequest> requestStream, grpc::IServerStreamWriter<global::ObvaTo.Services.VspGrpcResponse> responseStream, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::System.Threading.Tasks.Task<global::ObvaTo.Services.VspGrpcResponse> Request(global::ObvaTo.Services.VspGrpcRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for VspGrpcServiceV1</summary>
    public partial class VspGrpcServiceV1Client : grpc::ClientBase<VspGrpcServiceV1Client>
    {
      /// <summary>Creates a new client for VspGrpcServiceV1</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public VspGrpcServiceV1Client(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for VspGrpcServiceV1 that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public VspGrpcServiceV1Client(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected VspGrpcServiceV1Client() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected VspGrpcServiceV1Client(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncDuplexStreamingCall<global::ObvaTo.Services.VspGrpcRequest, global::ObvaTo.Services.VspGrpcResponse> RequestSS(grpc::Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
      {
        return RequestSS(new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncDuplexStreamingCall<global::ObvaTo.Services.VspGrpcRequest, global::ObvaTo.Services.VspGrpcResponse> RequestSS(grpc::CallOptions options)
      {
        return CallInvoker.AsyncDuplexStreamingCall(__Method_RequestSS, null, options);
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::ObvaTo.Services.VspGrpcResponse Request(global::ObvaTo.Services.VspGrpcRequest request, grpc::Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
      {
        return Request(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::ObvaTo.Services.VspGrpcResponse Request(global::ObvaTo.Services.VspGrpcRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_Request, null, options, request);
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::ObvaTo.Services.VspGrpcResponse> RequestAsync(global::ObvaTo.Services.VspGrpcRequest request, grpc::Metadata headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default(CancellationToken))
      {
        return RequestAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::ObvaTo.Services.VspGrpcResponse> RequestAsync(global::ObvaTo.Services.VspGrpcRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_Request, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected override VspGrpcServiceV1Client NewInstance(ClientBaseConfiguration configuration)
      {
        return new VspGrpcServiceV1Client(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    public static grpc::ServerServiceDefinition BindService(VspGrpcServiceV1Base serviceImpl)
    {
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_RequestSS, serviceImpl.RequestSS)
          .AddMethod(__Method_Request, serviceImpl.Request).Build();
    }

    /// <summary>Register service method implementations with a service binder. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    public static void BindService(grpc::ServiceBinderBase serviceBinder, VspGrpcServiceV1Base serviceImpl)
    {
      serviceBinder.AddMethod(__Method_RequestSS, serviceImpl == null ? null : new grpc::DuplexStreamingServerMethod<global::ObvaTo.Services.VspGrpcRequest, global::ObvaTo.Services.VspGrpcResponse>(serviceImpl.RequestSS));
      serviceBinder.AddMethod(__Method_Request, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::ObvaTo.Services.VspGrpcRequest, global::ObvaTo.Services.VspGrpcResponse>(serviceImpl.Request));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      #if !GRPC_DISABLE_PROTOBUF_BUFFER_SERIALIZATION
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        context.Complete();
        return;
      }
      #endif
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static class __Helper_MessageCache<T>
    {
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    private static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      #if !GRPC_DISABLE_PROTOBUF_BUFFER_SERIALIZATION
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      #endif
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      get { return global::ObvaTo.Services.VspGrpcServiceV1Reflection.Descriptor.Services[0]; }
    }
  }
}
#endregion
