/*
 * Builds an OPC UA server configuration from a host and port, then saves it as XML in the
 * application's config folder. Returns true on success; any exception is logged and yields false,
 * so callers never see a throw.
 */
using System;
using Opc.Ua;

namespace ObvaTo.Services.OpcService {
    /// <summary>
    /// Writes the OPC UA configuration file of the service (read back by <see cref="VspOpcServerApp.InitConfig"/>).
    /// </summary>
    internal static class OpcConfigHelper {
        internal static bool SaveOpcServiceConfig(string clientHost, int clientPort) {
            try {
                var config = new ApplicationConfiguration {
                    ApplicationName = "ObvaTo.Services.OpcService",
                    ApplicationType = ApplicationType.Server,
                };
                config.ServerConfiguration.BaseAddresses.Add($"opc.tcp://{clientHost}:{clientPort}");
                // Two policies are added, so clients may connect anonymously or with a user name.
                config.ServerConfiguration.UserTokenPolicies.Add(new UserTokenPolicy { TokenType = UserTokenType.Anonymous });
                config.ServerConfiguration.UserTokenPolicies.Add(new UserTokenPolicy { TokenType = UserTokenType.UserName });
                config.SaveToFile(VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.App, VspPathStoreEnum.XmlConfig), "ObvaTo.Services.OpcService.Config.xml"));
                return true;
            }
            catch(Exception ex) {
                // If Program.Log is null, nothing is logged, but false is still returned.
                Program.Log?.Write(VspLogMessageType.Error, "Ошибка при записи конфигурации службы", ex, false);
                return false;
            }
        }
    }
}
