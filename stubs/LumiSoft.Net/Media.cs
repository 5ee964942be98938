// Stand-in for LumiSoft.Net media, RTP, SDP, STUN and UPnP (not the vendor's code): RTP sessions bind their UDP
// ports on the local address; SDP is written as text; no STUN server or UPnP gateway is reached (none is here).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace LumiSoft.Net.Media.Codec.Audio
{
    public class AudioFormat
    {
        public int SamplesPerSecond { get; }
        public int BitsPerSample { get; }
        public int Channels { get; }
        public AudioFormat(int samplesPerSecond, int bitsPerSample, int channels) { SamplesPerSecond = samplesPerSecond; BitsPerSample = bitsPerSample; Channels = channels; }
    }

    public abstract class AudioCodec
    {
        public abstract string Name { get; }
        public virtual AudioFormat CompressedAudioFormat => new AudioFormat(8000, 8, 1);
    }

    /// <summary>G.711 u-law (payload type 0).</summary>
    public class PCMU : AudioCodec
    {
        public override string Name => "PCMU";
    }

    /// <summary>G.711 A-law (payload type 8).</summary>
    public class PCMA : AudioCodec
    {
        public override string Name => "PCMA";
    }
}

namespace LumiSoft.Net.RTP
{
    /// <summary>The RTP (even) and RTCP (next) endpoints of one session.</summary>
    public class RTP_Address
    {
        public IPAddress IP { get; }
        public IPEndPoint RtpEP { get; }
        public IPEndPoint RtcpEP { get; }
        public RTP_Address(IPAddress ip, int dataPort, int controlPort) { IP = ip; RtpEP = new IPEndPoint(ip, dataPort); RtcpEP = new IPEndPoint(ip, controlPort); }
    }

    public class RTP_Clock
    {
        public int BaseValue { get; }
        public int Rate { get; }
        public RTP_Clock(int baseValue, int rate) { BaseValue = baseValue; Rate = rate; }
    }

    public static class RTP_Utils
    {
        public static string GenerateCNAME() => Environment.UserName + "@" + Dns.GetHostName() + "." + Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    /// <summary>One RTP session; creating it binds both UDP ports, so a port in use makes it fail.</summary>
    public class RTP_Session : IDisposable
    {
        private readonly UdpClient rtp, rtcp;
        public RTP_Address LocalEP { get; }
        public RTP_Clock RtpClock { get; }

        internal RTP_Session(RTP_Address localEP, RTP_Clock clock)
        {
            rtp = new UdpClient(localEP.RtpEP);
            try { rtcp = new UdpClient(localEP.RtcpEP); }
            catch { rtp.Dispose(); throw; }
            LocalEP = localEP;
            RtpClock = clock;
        }

        /// <summary>The public endpoints as a STUN server sees them; with no STUN server they are not found.</summary>
        public bool StunPublicEndPoints(string server, int port, out IPEndPoint rtpEP, out IPEndPoint rtcpEP)
        {
            rtpEP = null;
            rtcpEP = null;
            return false;
        }

        public void Dispose()
        {
            rtp.Dispose();
            rtcp.Dispose();
        }
    }

    public class RTP_MultimediaSession : IDisposable
    {
        public string CName { get; }
        public List<RTP_Session> Sessions { get; } = new List<RTP_Session>();
        public RTP_MultimediaSession(string cname) { CName = cname; }

        public RTP_Session CreateSession(RTP_Address localEP, RTP_Clock clock)
        {
            var session = new RTP_Session(localEP, clock);
            Sessions.Add(session);
            return session;
        }

        public void Dispose()
        {
            foreach (var session in Sessions)
                session.Dispose();
            Sessions.Clear();
        }
    }
}

namespace LumiSoft.Net.SDP
{
    public static class SDP_MediaTypes
    {
        public const string audio = "audio";
        public const string video = "video";
    }

    public class SDP_Origin
    {
        public string UserName { get; } public long SessionID { get; } public long SessionVersion { get; }
        public string NetType { get; } public string AddressType { get; } public string UnicastAddress { get; }
        public SDP_Origin(string userName, long sessionID, long sessionVersion, string netType, string addressType, string unicastAddress)
        {
            UserName = userName; SessionID = sessionID; SessionVersion = sessionVersion; NetType = netType; AddressType = addressType; UnicastAddress = unicastAddress;
        }
        public override string ToString() => $"o={UserName} {SessionID} {SessionVersion} {NetType} {AddressType} {UnicastAddress}";
    }

    public class SDP_Time
    {
        public long StartTime { get; } public long StopTime { get; }
        public SDP_Time(long startTime, long stopTime) { StartTime = startTime; StopTime = stopTime; }
        public override string ToString() => $"t={StartTime} {StopTime}";
    }

    public class SDP_Connection
    {
        public string NetType { get; } public string AddressType { get; } public string Address { get; }
        public SDP_Connection(string netType, string addressType, string address) { NetType = netType; AddressType = addressType; Address = address; }
        public override string ToString() => $"c={NetType} {AddressType} {Address}";
    }

    public class SDP_Attribute
    {
        public string Name { get; } public string Value { get; }
        public SDP_Attribute(string name, string value) { Name = name; Value = value; }
        public override string ToString() => string.IsNullOrEmpty(Value) ? "a=" + Name : $"a={Name}:{Value}";
    }

    public class SDP_MediaDescription
    {
        public string MediaType { get; } public int Port { get; set; } public int NumberOfPorts { get; } public string Protocol { get; }
        public List<string> MediaFormats { get; } = new List<string>();
        public List<SDP_Attribute> Attributes { get; } = new List<SDP_Attribute>();
        public Dictionary<string, object> Tags { get; } = new Dictionary<string, object>();
        public SDP_Connection Connection { get; set; }

        public SDP_MediaDescription(string mediaType, int port, int numberOfPorts, string protocol, string[] mediaFormats)
        {
            MediaType = mediaType; Port = port; NumberOfPorts = numberOfPorts; Protocol = protocol;
            if (mediaFormats != null) MediaFormats.AddRange(mediaFormats);
        }

        public override string ToString()
        {
            var text = new StringBuilder($"m={MediaType} {Port}{(NumberOfPorts > 1 ? "/" + NumberOfPorts : "")} {Protocol} {string.Join(" ", MediaFormats)}\r\n");
            if (Connection != null) text.Append(Connection).Append("\r\n");
            foreach (var attribute in Attributes) text.Append(attribute).Append("\r\n");
            return text.ToString();
        }
    }

    /// <summary>A session description (RFC 4566) written as text.</summary>
    public class SDP_Message
    {
        public string Version { get; set; }
        public SDP_Origin Origin { get; set; }
        public string SessionName { get; set; }
        public List<SDP_Time> Times { get; } = new List<SDP_Time>();
        public List<SDP_MediaDescription> MediaDescriptions { get; } = new List<SDP_MediaDescription>();

        public override string ToString()
        {
            var text = new StringBuilder($"v={Version}\r\n{Origin}\r\ns={SessionName}\r\n");
            foreach (var time in Times) text.Append(time).Append("\r\n");
            foreach (var media in MediaDescriptions) text.Append(media);
            return text.ToString();
        }

        public byte[] ToByte() => Encoding.UTF8.GetBytes(ToString());
    }
}

namespace LumiSoft.Net.STUN.Client
{
    public enum STUN_NetType { UdpBlocked, OpenInternet, SymmetricUdpFirewall, FullCone, RestrictedCone, PortRestrictedCone, Symmetric }

    public class STUN_Result
    {
        public STUN_NetType NetType { get; }
        public IPEndPoint PublicEndPoint { get; }
        public STUN_Result(STUN_NetType netType, IPEndPoint publicEndPoint) { NetType = netType; PublicEndPoint = publicEndPoint; }
    }

    public static class STUN_Client
    {
        /// <summary>No STUN server is reached here: the query fails, as with a server that does not answer.</summary>
        public static STUN_Result Query(string host, int port, IPEndPoint localEP) =>
            throw new SocketException((int)SocketError.HostUnreachable);
    }
}

namespace LumiSoft.Net.UPnP.NAT
{
    public class UPnP_NAT_Map
    {
        public bool Enabled { get; } public string Protocol { get; } public string RemoteHost { get; } public string ExternalPort { get; }
        public string InternalHost { get; } public int InternalPort { get; } public string Description { get; } public int LeaseDuration { get; }
        public UPnP_NAT_Map(bool enabled, string protocol, string remoteHost, string externalPort, string internalHost, int internalPort, string description, int leaseDuration)
        {
            Enabled = enabled; Protocol = protocol; RemoteHost = remoteHost; ExternalPort = externalPort; InternalHost = internalHost; InternalPort = internalPort; Description = description; LeaseDuration = leaseDuration;
        }
    }

    /// <summary>A UPnP NAT gateway client; no gateway is found here, so it is not supported and its calls fail.</summary>
    public class UPnP_NAT_Client
    {
        public bool IsSupported => false;
        public UPnP_NAT_Map[] GetPortMappings() => throw new InvalidOperationException("No UPnP NAT gateway.");
        public IPAddress GetExternalIPAddress() => throw new InvalidOperationException("No UPnP NAT gateway.");
        public void AddPortMapping(bool enabled, string description, string protocol, string remoteHost, int publicPort, IPEndPoint localEP, int leaseDuration) =>
            throw new InvalidOperationException("No UPnP NAT gateway.");
    }
}
