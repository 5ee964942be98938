/*
 * Returns the distinct IPv4 addresses that DNS resolves for this machine's host name.
 */
using System.Net;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Linq;

namespace ObvaTo
{
    public static class VspNetworkHelper
    {
        public static IPAddress[] GetLocalAddressList(bool throwOnError)
        {
            var list = new HashSet<IPAddress>();

            try
            {
                IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                foreach (IPAddress address in hostEntry.AddressList)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                        list.Add(address);
                }
            }
            catch
            {
                // When throwOnError is false, a lookup failure is swallowed and the addresses
                // gathered so far, possibly none, are returned; otherwise the original exception
                // is rethrown.
                if (throwOnError)
                    throw;
            }

            return list.ToArray();
        }
    }
}
