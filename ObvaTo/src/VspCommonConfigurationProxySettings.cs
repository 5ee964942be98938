/*
 * Holds proxy settings that the common configuration fills in; it starts with the proxy unused and
 * port 3128, and its constructor is internal.
 */
namespace ObvaTo
{
    public class VspCommonConfigurationProxySettings
    {
        public bool UseProxy { get; set; }

        public string Address { get; set; }

        public int Port { get; set; } = 3128;

        public string UserName { get; set; }

        public string UserPassword { get; set; }

        internal VspCommonConfigurationProxySettings()
        {

        }
    }
}
