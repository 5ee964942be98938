// Stand-in for LumiSoft.Net (not the vendor's code): bindings, URIs and address helpers.
using System;
using System.Net;

namespace LumiSoft.Net
{
    public enum BindInfoProtocol { TCP, UDP }

    /// <summary>A local address and port a stack listens on.</summary>
    public class IPBindInfo
    {
        public string HostName { get; }
        public BindInfoProtocol Protocol { get; }
        public IPAddress IP { get; }
        public int Port { get; }

        public IPBindInfo(string hostName, BindInfoProtocol protocol, IPAddress ip, int port)
        {
            HostName = hostName; Protocol = protocol; IP = ip; Port = port;
        }

        public override bool Equals(object obj) =>
            obj is IPBindInfo b && b.HostName == HostName && b.Protocol == Protocol && Equals(b.IP, IP) && b.Port == Port;

        public override int GetHashCode() => HashCode.Combine(HostName, Protocol, IP, Port);
    }

    /// <summary>A URI in text form ("sip:user@host").</summary>
    public class AbsoluteUri
    {
        public string Scheme { get; protected set; }
        public virtual string Value { get; protected set; }

        public static AbsoluteUri Parse(string value)
        {
            int colon = value.IndexOf(':');
            return new AbsoluteUri { Scheme = colon < 0 ? "" : value.Substring(0, colon), Value = colon < 0 ? value : value.Substring(colon + 1) };
        }

        public override string ToString() => Scheme + ":" + Value;
    }

    public static class Net_Utils
    {
        /// <summary>True for the private IPv4 ranges (10/8, 172.16/12, 192.168/16) and loopback.</summary>
        public static bool IsPrivateIP(IPAddress ip)
        {
            if (IPAddress.IsLoopback(ip)) return true;
            var b = ip.GetAddressBytes();
            return b.Length == 4 && (b[0] == 10 || (b[0] == 172 && b[1] >= 16 && b[1] <= 31) || (b[0] == 192 && b[1] == 168));
        }
    }
}
