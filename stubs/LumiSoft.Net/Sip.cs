// Stand-in for LumiSoft.Net SIP (not the vendor's code): a user agent stack with no transport. No SIP server is
// reached: a registration ends in the Error state and a request sender completes without a response.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using LumiSoft.Net.SIP.Message;

namespace LumiSoft.Net
{
    public class ExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; }
        public ExceptionEventArgs(Exception exception) { Exception = exception; }
    }
}

namespace LumiSoft.Net.SIP
{
    /// <summary>sip:user@host[:port].</summary>
    public class SIP_Uri : AbsoluteUri
    {
        public string User { get; private set; }
        public string Host { get; private set; }
        /// <summary>-1 when the URI names no port.</summary>
        public int Port { get; private set; }

        public new static SIP_Uri Parse(string value)
        {
            var uri = AbsoluteUri.Parse(value);
            int at = uri.Value.IndexOf('@');
            var hostPort = at < 0 ? uri.Value : uri.Value.Substring(at + 1);
            int colon = hostPort.IndexOf(':');
            return new SIP_Uri { Scheme = uri.Scheme, Value = uri.Value, User = at < 0 ? null : uri.Value.Substring(0, at),
                Host = colon < 0 ? hostPort : hostPort.Substring(0, colon), Port = colon < 0 ? -1 : int.Parse(hostPort.Substring(colon + 1)) };
        }
    }
}

namespace LumiSoft.Net.SIP.Message
{
    public class SIP_t_NameAddress
    {
        public string DisplayName { get; set; }
        public AbsoluteUri Uri { get; set; }
        public SIP_t_NameAddress(string displayName, AbsoluteUri uri) { DisplayName = displayName; Uri = uri; }
        public override string ToString() => $"\"{DisplayName}\" <{Uri}>";
    }

    public class SIP_t_To
    {
        public SIP_t_NameAddress Address { get; set; }
        public string Tag { get; set; }
    }

    public class SIP_t_ReasonValue
    {
        public string Protocol { get; set; }
        public int Cause { get; set; }
        public string Text { get; set; }
    }

    public class SIP_t_WarningValue
    {
        public int Code { get; set; }
        public string Agent { get; set; }
        public string Text { get; set; }
    }

    public class SIP_HeaderField
    {
        public string Name { get; }
        public string Value { get; set; }
        public SIP_HeaderField(string name, string value) { Name = name; Value = value; }
    }

    public class SIP_Header
    {
        private readonly List<SIP_HeaderField> fields = new List<SIP_HeaderField>();
        public void Add(string name, string value) => fields.Add(new SIP_HeaderField(name, value));
        public SIP_HeaderField GetFirst(string name) => fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The values of one header kind (Reason:, Warning:).</summary>
    public class SIP_HeaderValues<T>
    {
        public List<T> Values { get; } = new List<T>();
        public int Count => Values.Count;
        public T[] GetAllValues() => Values.ToArray();
    }

    public abstract class SIP_Message
    {
        public SIP_Header Header { get; } = new SIP_Header();
        public SIP_t_To To { get; set; }
        public string ContentType { get; set; }
        public byte[] Data { get; set; }
    }
}

namespace LumiSoft.Net.SIP.Stack
{
    public static class SIP_Methods
    {
        public const string ACK = "ACK";
        public const string BYE = "BYE";
        public const string INVITE = "INVITE";
        public const string NOTIFY = "NOTIFY";
        public const string REGISTER = "REGISTER";
    }

    /// <summary>"code reason" texts of the responses the code sends.</summary>
    public static class SIP_ResponseCodes
    {
        public const string x200_Ok = "200 OK";
        public const string x404_Not_Found = "404 Not Found";
        public const string x501_Not_Implemented = "501 Not Implemented";
    }

    public enum SIP_StatusCodeType { Provisional, Success, Redirection, RequestFailure, ServerFailure, GlobalFailure }

    public enum SIP_DialogState { Early, Confirmed, Terminating, Terminated, Disposed }

    public enum SIP_UA_RegistrationState { Registering, Registered, Unregistering, Unregistered, Error, Disposed }

    public class SIP_RequestLine
    {
        public string Method { get; }
        public AbsoluteUri Uri { get; }
        public SIP_RequestLine(string method, AbsoluteUri uri) { Method = method; Uri = uri; }
    }

    public class SIP_Request : SIP_Message
    {
        public SIP_RequestLine RequestLine { get; }
        public SIP_t_NameAddress From { get; }
        public SIP_Request(string method, SIP_t_NameAddress to, SIP_t_NameAddress from)
        {
            RequestLine = new SIP_RequestLine(method, to?.Uri);
            To = new SIP_t_To { Address = to };
            From = from;
        }
    }

    public class SIP_Response : SIP_Message
    {
        public int StatusCode { get; set; }
        public string ReasonPhrase { get; }
        public SIP_HeaderValues<SIP_t_ReasonValue> Reason { get; } = new SIP_HeaderValues<SIP_t_ReasonValue>();
        public SIP_HeaderValues<SIP_t_WarningValue> Warning { get; } = new SIP_HeaderValues<SIP_t_WarningValue>();

        public SIP_StatusCodeType StatusCodeType =>
            StatusCode < 200 ? SIP_StatusCodeType.Provisional : StatusCode < 300 ? SIP_StatusCodeType.Success : StatusCode < 400 ? SIP_StatusCodeType.Redirection
            : StatusCode < 500 ? SIP_StatusCodeType.RequestFailure : StatusCode < 600 ? SIP_StatusCodeType.ServerFailure : SIP_StatusCodeType.GlobalFailure;

        public SIP_Response(string statusCodeAndReason, SIP_Request request)
        {
            var parts = statusCodeAndReason.Split(' ', 2);
            StatusCode = int.Parse(parts[0]);
            ReasonPhrase = parts.Length > 1 ? parts[1] : "";
            To = request?.To;
        }
    }

    /// <summary>A response to a request sent; GetOrCreateDialog gives the INVITE dialog it belongs to.</summary>
    public class SIP_ResponseReceivedEventArgs : EventArgs
    {
        public SIP_Response Response { get; }
        public SIP_Dialog_Invite GetOrCreateDialog { get; }
        public SIP_ResponseReceivedEventArgs(SIP_Response response, SIP_Dialog_Invite dialog) { Response = response; GetOrCreateDialog = dialog; }
    }

    public class SIP_ServerTransaction
    {
        internal List<SIP_Response> Sent { get; } = new List<SIP_Response>();
        /// <summary>
        /// Only keeps the response in Sent, so nothing is sent, unlike LumiSoft, which sends it
        /// through the transaction.
        /// </summary>
        public void SendResponse(SIP_Response response) => Sent.Add(response);
    }

    public class SIP_RequestReceivedEventArgs : EventArgs
    {
        public SIP_Request Request { get; }
        public SIP_ServerTransaction ServerTransaction { get; }
        public SIP_RequestReceivedEventArgs(SIP_Request request, SIP_ServerTransaction transaction) { Request = request; ServerTransaction = transaction; }
    }

    public class SIP_TransportLayer
    {
        /// <summary>
        /// The empty body means the response goes nowhere here, whereas LumiSoft's transport layer
        /// sends it to the remote party.
        /// </summary>
        public void SendResponse(SIP_Response response) { }
    }

    public class SIP_Dialog_Invite
    {
        public AbsoluteUri RemoteUri { get; set; }
        public SIP_DialogState State { get; private set; } = SIP_DialogState.Early;
        /// <summary>
        /// Ignores both arguments, sends no BYE and goes straight to Disposed, while LumiSoft sends
        /// a BYE when sendBye is true.
        /// </summary>
        public void Terminate(string reason, bool sendBye) => State = SIP_DialogState.Disposed;
    }

    /// <summary>Sends one request; with no transport it completes without any response.</summary>
    public class SIP_RequestSender
    {
        public SIP_Request Request { get; }
        public event EventHandler<SIP_ResponseReceivedEventArgs> ResponseReceived;
        public event EventHandler Completed;
        public SIP_RequestSender(SIP_Request request) { Request = request; }
        /// <summary>
        /// Raises Completed at once and never sends the request or raises ResponseReceived, whereas
        /// LumiSoft's sender sends the request and reports each response that comes back.
        /// </summary>
        public void Start() => Completed?.Invoke(this, EventArgs.Empty);
        public void Cancel() { }
        protected void OnResponseReceived(SIP_ResponseReceivedEventArgs e) => ResponseReceived?.Invoke(this, e);
    }

    /// <summary>A registration at a registrar; no registrar is reached, so registering ends in Error.</summary>
    public class SIP_UA_Registration : IDisposable
    {
        public SIP_UA_RegistrationState State { get; private set; } = SIP_UA_RegistrationState.Unregistered;
        public bool IsDisposed => State == SIP_UA_RegistrationState.Disposed;
        public SIP_Uri Server { get; }
        public string AOR { get; }
        public AbsoluteUri Contact { get; }
        public int Expires { get; }
        public event EventHandler StateChanged;

        public SIP_UA_Registration(SIP_Uri server, string aor, AbsoluteUri contact, int expires) { Server = server; AOR = aor; Contact = contact; Expires = expires; }

        /// <summary>
        /// Passes through Registering straight to Error with no REGISTER sent and autoRefresh
        /// ignored, whereas LumiSoft sends a REGISTER to the server and reaches Registered on
        /// success.
        /// </summary>
        public void BeginRegister(bool autoRefresh)
        {
            SetState(SIP_UA_RegistrationState.Registering);
            SetState(SIP_UA_RegistrationState.Error);
        }

        public void BeginUnregister(bool dispose) => SetState(dispose ? SIP_UA_RegistrationState.Disposed : SIP_UA_RegistrationState.Unregistered);

        public void Dispose() => SetState(SIP_UA_RegistrationState.Disposed);

        private void SetState(SIP_UA_RegistrationState state)
        {
            State = state;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SIP_Stack : IDisposable
    {
        public string UserAgent { get; set; }
        public IPBindInfo[] BindInfo { get; set; } = new IPBindInfo[0];
        public List<NetworkCredential> Credentials { get; } = new List<NetworkCredential>();
        public List<SIP_Uri> ProxyServers { get; } = new List<SIP_Uri>();
        public List<SIP_UA_Registration> Registrations { get; } = new List<SIP_UA_Registration>();
        public SIP_TransportLayer TransportLayer { get; } = new SIP_TransportLayer();
        public bool IsRunning { get; private set; }
        public event EventHandler<ExceptionEventArgs> Error;
        public event EventHandler<SIP_RequestReceivedEventArgs> RequestReceived;

        /// <summary>
        /// Only sets IsRunning and binds no socket from BindInfo, whereas LumiSoft starts listening
        /// on those bindings.
        /// </summary>
        public void Start() => IsRunning = true;

        public SIP_UA_Registration CreateRegistration(SIP_Uri server, string aor, AbsoluteUri contact, int expires)
        {
            var registration = new SIP_UA_Registration(server, aor, contact, expires);
            Registrations.Add(registration);
            return registration;
        }

        public SIP_Request CreateRequest(string method, SIP_t_NameAddress to, SIP_t_NameAddress from) => new SIP_Request(method, to, from);

        public SIP_RequestSender CreateRequestSender(SIP_Request request) => new SIP_RequestSender(request);

        public SIP_Response CreateResponse(string statusCodeAndReason, SIP_Request request) => new SIP_Response(statusCodeAndReason, request);

        protected void OnError(Exception ex) => Error?.Invoke(this, new ExceptionEventArgs(ex));
        protected void OnRequestReceived(SIP_RequestReceivedEventArgs e) => RequestReceived?.Invoke(this, e);

        public void Dispose()
        {
            IsRunning = false;
            foreach (var registration in Registrations.ToArray())
                registration.Dispose();
            Registrations.Clear();
        }
    }
}
