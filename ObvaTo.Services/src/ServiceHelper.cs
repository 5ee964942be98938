using System;
using DevExpress.Xpo;
using System.Linq;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading;
#if !NETFRAMEWORK
using Microsoft.AspNetCore.Connections;
#endif
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using System.Runtime.CompilerServices;
using ObvaTo.Services.Clients;

namespace ObvaTo.Services {
    [System.Reflection.Obfuscation]
    public static class ServiceHelper {

        /// <summary>
        /// Intervals are in milliseconds; for example, 60 * 60 * 1000 = 3,600,000 ms is one hour.
        /// </summary>
        public const uint GCCollectStep = 3 * 1000;

        public const uint SyncDataEventsStep = 1 * 1000;

        public const uint StatStep = 30 * 1000;

        public const uint ClearCacheStep = 60 * 60 * 1000; //1hour

        /// <summary>
        /// Service exceptions, and provider exceptions that forbid retry, count as critical; every
        /// other exception is treated as retryable.
        /// </summary>
        public static bool IsCritical(this Exception ex) {            
            if (ex is VspServiceException) {
                return true;
            }
            return (ex is VspProviderException exVznmProvider) && !exVznmProvider.AllowRetry;
        }

        /// <summary>
        /// Checks in order the schema version, that the update state equals zero, and that the node
        /// record and its Guid match this instance. Returns the node, or null when throwOnError is
        /// false and a check fails.
        /// </summary>
        public static SystemNodeDef CheckDb(Session DatabaseSession, bool throwOnError = true) {
            try {
                var xpDbSystemPropertyVersion = DatabaseSession.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Db.Version");
                if (xpDbSystemPropertyVersion == null) {
                    throw new VspServiceException("Не подходящая база данных. Не удалось прочитать версию базы данных.");
                }
                Version dbVersion = null;
                if (!Version.TryParse(xpDbSystemPropertyVersion.Value, out dbVersion)) {
                    throw new VspServiceException("Не подходящая база данных. Не удалось определить версию базы данных.");
                }
                if (dbVersion.VspCompareTo(VspGlobal.DatabaseVersion) != 0) {
                    throw new VspServiceException("Не подходящая версия базы данных.");
                }
                var xpDbSystemPropertyState = DatabaseSession.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Db.State");
                if (xpDbSystemPropertyState == null) {
                    throw new VspServiceException("Не подходящая база данных. Не удалось прочитать состояние базы данных.");
                }
                if (!Int32.TryParse(xpDbSystemPropertyState.Value, out int dbState)) {
                    throw new VspServiceException("Не подходящая база данных. Не удалось определить состояние базы данных.");
                }
                // Any nonzero state means an update is in progress.
                if (dbState != default) {
                    throw new VspServiceException("База данных находится в процессе обновления.");
                }
                var xpDbSystemNode = DatabaseSession.GetObjectByKey<DbSystemNode>(VspGlobal.ServerConfiguration.SystemNode.Id, true);
                if (xpDbSystemNode == null) {
                    throw new VspServiceException($@"Не найдено описание экземпляра сервера Id = {VspGlobal.ServerConfiguration.SystemNode.Id}.");
                }
                // The stored Guid is compared without regard to case against the instance id in
                // the "D" format, such as 8-4-4-4-12 hex digits with hyphens.
                if (xpDbSystemNode.Guid.IsNullOrWhiteSpace() || !string.Equals(xpDbSystemNode.Guid, VspGlobal.RegistrySettings.InstanceId.Value.ToString("D"), StringComparison.CurrentCultureIgnoreCase)) {
                    throw new VspServiceException($@"Не подходящий экземпляра сервера Id = {VspGlobal.ServerConfiguration.SystemNode.Id}.");
                }
                return SystemNodeDef.FromDb(xpDbSystemNode);
            }
            catch {
                if (throwOnError) {
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Shutdown is attempted only on a connected TCP socket. Close and Dispose always run, and
        /// errors are kept so that only the first one is considered.
        /// </summary>
        public static void CloseSafely(this Socket socket) {
            if (socket == null) {
                throw new NullReferenceException(nameof(socket));
            }
            Exception exception = null;
            try {
                if (socket.Connected && socket.ProtocolType == ProtocolType.Tcp) {
                    socket.Shutdown(SocketShutdown.Both);
                }
            }
            catch (Exception ex) {
                if (exception == null)
                    exception = ex;
            }
            try {
                socket.Close();
                socket.Dispose();
            }
            catch (Exception ex) {
                if (exception == null)
                    exception = ex;
            }
            // Only cancellation errors are thrown again; any other failure during close is
            // dropped.
            if (exception != null && exception.IsCancelException()) {
                throw exception;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ErrorEnum GetErrorByEndPoint(VspMessageEndPoint endPoint) {
            return ServiceHelper.GetErrorByEndPoint(endPoint.Type);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ErrorEnum GetErrorByEndPoint(VspMessageEndPointTypeEnum endPointType) {
            switch (endPointType) {
                case VspMessageEndPointTypeEnum.AppService:
                    return ErrorEnum.ApplicationNotConnected;
                case VspMessageEndPointTypeEnum.TransportService:
                    return ErrorEnum.TransportNotConnected;
                case VspMessageEndPointTypeEnum.DataService:
                    return ErrorEnum.DataServiceNotConnected;
                default:
                    // A type with no mapping returns -1, which GetErrorText turns into an empty
                    // string.
                    return ErrorEnum.Unknown;
            }
        }

        public static ErrorEnum GetErrorByDescription(string description) {
            // Both the plain description and the form ending in a dot are accepted. When nothing
            // matches, FirstOrDefault returns the zero value of ErrorEnum.
            return VspCommonHelper.GetEnumValues<ErrorEnum>().FirstOrDefault(c => c.GetDescription() == description || c.GetDescriptionWithDot() == description);
        }

        public static string GetErrorText(ErrorEnum error) {
            // Zero and negative codes give empty text. For example, code 5 gives "Ошибка 5:
            // <description>".
            if ((int)error > 0) {
                return $@"Ошибка {((int)error).ToString()}: {error.GetDescription()}";
            }
            return string.Empty;
        }

        public static string GetErrorText(TsResponseContent response) {
            string message = ServiceHelper.GetErrorText(response.Error);

            // UnitedRequest results are skipped. When an item's error differs from the top-level
            // error, it is added in parentheses, or used alone if the top-level text is empty.
            var responseItem = response.Responses.FirstOrDefault(c => (int)c.Result > 0 && c.Result != ErrorEnum.UnitedRequest);
            if (responseItem != null && (responseItem.Result != response.Error)) {
                string messageItem = ServiceHelper.GetErrorText(responseItem.Result);
                if (message.IsNullOrWhiteSpace())
                {
                    message = messageItem;
                } else if (!messageItem.IsNullOrWhiteSpace())
                {
                    message = message + " (" + messageItem + ")";
                }
            }
            return message;
        }

        /// <summary>
        /// A service opens its own short-lived database from configuration for each call, while a
        /// client reuses its connection as a unit of work. The session is disposed once func
        /// returns.
        /// </summary>
        public static T DoInSession<T>(Func<Session, T> func) {
            if (VspGlobal.ApplicationType == VspApplicationEnum.Service) {
                if (!VspGlobal.ServerConfiguration.Load()) {
                    throw new InvalidOperationException();
                }
                var connectionString = VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource);
                if (connectionString.IsNullOrWhiteSpace()) {
                    throw new InvalidOperationException();
                } 
                using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(connectionString), DataLayerTypeEnum.SimpleDataLayer)) {
                    using (var session = database.CreateSession(false)) {
                        return func.Invoke(session);
                    }
                }
            } else {
                using (var session = VspClient.Default.CreateUnitOfWork(false)) {
                    return func.Invoke(session);
                }
            }
        }

        public static T DoInClient<T>(SystemNodeDef systemNodeDef, VspMessageEndPointTypeEnum serviceType, CancellationToken cancellationToken, Func<IVspService, VspMessageEndPoint, VspMessageEndPoint, CancellationToken, T> func) {
            if (VspGlobal.ApplicationType == VspApplicationEnum.Service) {
                // The local node is reached over loopback with its configured ports, and other
                // nodes through their internal address and published ports.
                string ip = VspGlobal.ServerConfiguration.SystemNode.Id == systemNodeDef.Id ? "127.0.0.1" : systemNodeDef.InternalAddress;
                int port;
                switch (serviceType) {
                    case VspMessageEndPointTypeEnum.AppService:
                        port = VspGlobal.ServerConfiguration.SystemNode.Id == systemNodeDef.Id ? VspGlobal.ServerConfiguration.Network.ApplicationServicePort : systemNodeDef.ApplicationServicePort;
                        break;
                    case VspMessageEndPointTypeEnum.DataService:
                        port = VspGlobal.ServerConfiguration.SystemNode.Id == systemNodeDef.Id ? VspGlobal.ServerConfiguration.Network.DataServicePort : systemNodeDef.DataServicePort;
                        break;
                    case VspMessageEndPointTypeEnum.TransportService:
                        port = VspGlobal.ServerConfiguration.SystemNode.Id == systemNodeDef.Id ? VspGlobal.ServerConfiguration.Network.TransportServicePort : systemNodeDef.TransportServicePort;
                        break;
                    default:
                        throw new NotImplementedException();
                }
                using (var service = new VspServiceClientCallback()) {
                    var uri = new Uri("http://" + ip + ":" + port);
                    // The connection opens over plain http with a 60-second timeout, and the
                    // client is disposed once func returns.
                    service.Open(uri, cancellationToken, TimeSpan.FromSeconds(60));
                    var endPointClient = new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, VspGlobal.ServerConfiguration.SystemNode.Id);
                    var endPointServer = new VspMessageEndPoint(serviceType, systemNodeDef.Id);
                    return func.Invoke(service, endPointClient, endPointServer, cancellationToken);
                }
            } else {
                var client = VspClient.Default;
                var endPointClient = new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, client.SystemNodeId);
                var endPointServer = new VspMessageEndPoint(serviceType, systemNodeDef.Id);
                return func.Invoke(client, endPointClient, endPointServer, cancellationToken);
            }
        }

#if !NETFRAMEWORK
        // Used by the services (net10.0, Kestrel); the net48 programs have no connection contexts.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string GetGrpcPeerName(in ConnectionContext connectionContext) {
            // A null context or a missing remote endpoint gives an empty string.
            if (connectionContext?.RemoteEndPoint == null) return "";
            if (connectionContext.RemoteEndPoint is System.Net.IPEndPoint ipEndPoint && ipEndPoint.AddressFamily == AddressFamily.InterNetworkV6) return "ipv6:" + ipEndPoint.ToString();
            return "ipv4:" + connectionContext.RemoteEndPoint.ToString();
        }
#endif

    }
}
