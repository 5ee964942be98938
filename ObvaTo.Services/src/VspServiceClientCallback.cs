using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Security;
using Grpc.Core;
#if !NETFRAMEWORK
using Grpc.Net.Client;
#endif
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using ObvaTo.Services;

public class VspServiceClientResponseEventArgs : EventArgs
{
    public ObvaTo.Services.VspGrpcResponse Message { get; private set; }
    public CancellationToken CancellationToken { get; private set; }

    public VspServiceClientResponseEventArgs(ObvaTo.Services.VspGrpcResponse message, CancellationToken cancellationToken)
    {
        this.Message = message;
        this.CancellationToken = cancellationToken;
    }
}

public class VspServiceClientCallback : ObvaTo.Services.IVspService, IDisposable
{

    public event EventHandler Stopped;
    public event VspServiceClientResponseEventHandler ReceivedResponse;

    private CancellationTokenSource cancellationTokenSource;
#if NETFRAMEWORK
    private Channel Channel;
#else
    private GrpcChannel Channel;
#endif
    private ObvaTo.Services.VspGrpcServiceV1.VspGrpcServiceV1Client WrapChannel;
    public bool IsOpened { get; private set; }

    private static readonly Metadata gzipHeader;

    public VspServiceClientCallback()
    {
    }

    public void Open(in Uri remoteAddress, in CancellationToken cancellationToken, in TimeSpan timeOut)
    {
        var initRequest = new ObvaTo.Services.VspGrpcRequest()
        {
            SenderType = ObvaTo.Services.VspMessageEndPointTypeEnum.Client,
            SenderSystemNodeId = 0,
            RecipientType = ObvaTo.Services.VspMessageEndPointTypeEnum.Unknown,
            RecipientSystemNodeId = 0
        };
        initRequest.SetData(new ObvaTo.Services.VspContentPingRequest());
        this.Open(remoteAddress, cancellationToken, timeOut, initRequest);
    }


    internal ObvaTo.Services.VspGrpcResponse Open(in Uri remoteAddress, in CancellationToken cancellationToken, in TimeSpan timeOut, in ObvaTo.Services.VspGrpcRequest initRequest)
    {
#if NETFRAMEWORK
        // net48 runs under Mono, whose HttpClient has no HTTP/2: the native Grpc.Core channel (h2c, no size limits), with a
        // connection of its own (as each channel has on net10.0): the service tells its clients apart by connection.
        var channel = new Channel(remoteAddress.Host, remoteAddress.Port, ChannelCredentials.Insecure,
            new[] { new ChannelOption(ChannelOptions.MaxSendMessageLength, -1), new ChannelOption(ChannelOptions.MaxReceiveMessageLength, -1), new ChannelOption("grpc.use_local_subchannel_pool", 1) });
#else
        var socketsHttpHandler = new SocketsHttpHandler
        {
            UseProxy = false,
            AllowAutoRedirect = false,
            ConnectTimeout = timeOut,
            EnableMultipleHttp2Connections = true,
            SslOptions =
            {
                CertificateRevocationCheckMode = X509RevocationMode.NoCheck
            }
        };
        if (ObvaTo.VspGlobal.AllowGZip)
        {
            socketsHttpHandler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
        }

        var channel = GrpcChannel.ForAddress(remoteAddress, new GrpcChannelOptions
        {
            Credentials = ChannelCredentials.Insecure,
            MaxSendMessageSize = null,
            MaxReceiveMessageSize = null,
            HttpHandler = socketsHttpHandler,
            DisposeHttpClient = true

        });
#endif

        this.Channel = channel;
        this.WrapChannel = new ObvaTo.Services.VspGrpcServiceV1.VspGrpcServiceV1Client(channel);
        this.cancellationTokenSource = cancellationToken != CancellationToken.None
            ? CancellationTokenSource.CreateLinkedTokenSource(cancellationToken)
            : new CancellationTokenSource();

        try
        {
            var response = this.WrapChannel.Request(initRequest,
                    ObvaTo.VspGlobal.AllowGZip ? gzipHeader : null,
                    deadline: DateTime.UtcNow.Add(timeOut),
                    cancellationToken: cancellationTokenSource.Token);
            response.HandleError();

            Task.Factory.StartNew(() => this.LoopSS(cancellationTokenSource.Token).ContinueWith(t => this.OnStopLoop()), TaskCreationOptions.LongRunning);

            this.IsOpened = true;
            return response;
        }
        catch
        {
            this.FreeResources(false);
            throw;
        }
    }

    public void Close()
    {
        this.FreeResources(true);
    }

    public void Dispose()
    {
        this.FreeResources(true);
    }

    private void FreeResources(bool notify)
    {
        bool oldIsOpened;
        lock (this)
        {
            oldIsOpened = this.IsOpened;
            this.IsOpened = false;
        }

        if (cancellationTokenSource != null)
        {
            if (!cancellationTokenSource.Token.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel(true);
            }
        }
        if (oldIsOpened && notify)
        {
            this.Stopped?.Invoke(this, EventArgs.Empty);
        }

        if (this.Channel is not null)
        {
            this.Channel.CloseSafely();

            this.Channel = null;
        }

        if (WrapChannel is not null)
        {
            WrapChannel = null;
        }
    }


    private Task OnStopLoop()
    {
        FreeResources(true);
        return Task.CompletedTask;
    }


    private async Task LoopSS(CancellationToken cancellationToken)
    {
        using var call = this.WrapChannel.RequestSS(null, null, cancellationToken);

#if NETFRAMEWORK
        // Grpc.Core.Api for .NET Framework has no IAsyncEnumerable reader (ReadAllAsync).
        while (await call.ResponseStream.MoveNext(cancellationToken))
        {
            this.Response(call.ResponseStream.Current, cancellationToken);
        }
#else
        await foreach (var message in call.ResponseStream.ReadAllAsync(cancellationToken))
        {
            this.Response(message, cancellationToken);
        }
#endif
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public virtual ObvaTo.Services.VspGrpcResponse Request(ObvaTo.Services.VspGrpcRequest request, CancellationToken cancellationToken)
    {
        return WrapChannel.Request(request,
                    ObvaTo.VspGlobal.AllowGZip ? gzipHeader : null,
                    cancellationToken: cancellationToken);
    }



    /// <summary>
    /// Raises the <see cref="ReceivedResponse"/> event for the message.
    /// </summary>
    /// <param name="message">Received message</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Response(ObvaTo.Services.VspGrpcResponse message, CancellationToken cancellationToken)
    {
        this.ReceivedResponse?.Invoke(this, new VspServiceClientResponseEventArgs(message, cancellationToken));
    }

    static VspServiceClientCallback()
    {
        gzipHeader = new()
        {
            new Metadata.Entry("grpc-internal-encoding-request", "gzip")
        };
    }
}
