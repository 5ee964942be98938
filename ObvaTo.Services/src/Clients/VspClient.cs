/*
 * Manages a client connection to the application service over gRPC. Connect sends an authorization
 * request through a new AppServiceClient proxy and stores the returned user and server node ids.
 * It then hooks the proxy events and, when database settings exist, builds or rebinds a
 * VspDatabase and loads the user's rights. Incoming server messages are queued on a VspTaskInvoker
 * and handled one at a time under the write lock, which updates DataEvent and raises the event for
 * the sender type; a failed task, a stopped proxy or a failed Ping ends in Disconnect. Most other
 * members forward to Proxy or Database and so need a successful connect first, while the helpers
 * at the end check, collect and delete persistent objects together with the rows that depend on
 * them.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ObvaTo.Data;
using SpDef = ObvaTo.Data.SpDef;
using System.IO.Compression;
using System.Threading;
using System.Security.Principal;
using System.Threading.Tasks;
using ObvaTo.Data.Transport;
using Grpc.Core;

namespace ObvaTo.Services.Clients
{
    /// <summary>
    /// Serves as IVspService by relaying Request to the proxy, and subscribes itself to data events
    /// so that changes to the user and group tables refresh UserRights.
    /// </summary>
    public sealed class VspClient : IDisposable, IVspService, ISubscriberToObject, ISubscriber
    {
        /// <summary>
        /// Used as the log text for every failed connect, and as the message that replaces endpoint
        /// and RPC errors in the connect result.
        /// </summary>
        public const string DefaultErrorMessage = "Нет подключения к службе приложений.";
        /// <summary>
        /// Data layer type given to the shared Default client.
        /// </summary>
        public const DataLayerTypeEnum DefaultDataLayerType = DataLayerTypeEnum.EntityFramework;

        #region Свойства и переменные
        /// <summary>
        /// Backing field for Default, created lazily and replaced once the old instance is
        /// disposed.
        /// </summary>
        private static VspClient _default;

        /// <summary>
        /// Клиент по умолчанию.
        /// </summary>
        public static VspClient Default
        {
            get
            {
                // The replacement client has caching tables and the default data layer but no
                // ConnectionInfo, so it still has to be connected with explicit settings.
                if (_default == null || _default.IsDisposed) _default = new VspClient(new CachedTableCollection(), DefaultDataLayerType);
                return _default;
            }
        }

        /// <summary>
        /// The equipment type of the point keeps archives.
        /// </summary>
        public static bool HasArchive(SpDef.DbMeasureScheme measureScheme)
        {
            // Any missing link in the chain from scheme to equipment type gives null here, and
            // HasArchive then returns false.
            var equipType = measureScheme.NodeEquipId?.EquipId?.EquipTypeId;
            // The stored type code is cast to EquipTypeCodeEnum, and the pattern match is false
            // when FindEquipType yields null, so unknown codes count as having no archive.
            return equipType != null && EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipType.Code) is EquipTypeInfo equipTypeInfo && equipTypeInfo.IsHaveArchives;
        }

        /// <summary>
        /// Settings from the last Connect call, stored even when that attempt fails; Reconnect,
        /// CreateClearClient and CreateDataClient reuse them.
        /// </summary>
        public VspClientConnectionSettings ConnectionInfo { get; private set; }

        /// <summary>
        /// Время последней активности.
        /// </summary>
        public UInt32 LastActiveTime { get; private set; }
        /// <summary>
        /// Событие об изменениях в базе данных. Используется службой для отправки сообщений об изменениях базы
        /// данных клиенту. При подключении к прежней сессии кеширования сообщаются только изменения, которые произошли
        /// после последней синхронизации.
        /// </summary>
        public LockObject<DataEventInfo> DataEvent { get; private set; }
        /// <summary>
        /// Идентификатор пользователя, от имени которого выполнен вход.
        /// </summary>
        public Int32 UserId { get; private set; }
        /// <summary>
        /// Идентификатор экземпляра сервера.
        /// </summary>
        public Int32 SystemNodeId { get; private set; }
        /// <summary>
        /// Права пользователя, от имени которого выполнен вход.
        /// </summary>
        public UserRightsInfo UserRights { get; private set; } = UserRightsInfo.Empty;
        /// <summary>
        /// Освобождено ли внутреннее содержимое службы.
        /// </summary>
        public Boolean IsDisposed { get; private set; }
        /// <summary>
        /// Выполнено подключение или нет.
        /// </summary>
        public Boolean IsOpened { get; private set; }
        #endregion

        #region События
        /// <summary>
        /// Освобождено внутреннее содержимое службы.
        /// </summary>
        public event EventHandler Disposed;
        /// <summary>
        /// Raised after every Disconnect call, including calls made while the client was not open.
        /// </summary>
        public event EventHandler Disconnected;
        /// <summary>
        /// Raised by UpdateUserInfo only when the recomputed rights differ from the previous ones.
        /// </summary>
        public event EventHandler UserRightsChanged;
        /// <summary>
        /// Возвращает сообщение, полученное от службы данных.
        /// </summary>
        public event ReceiveServiceResponseEventHandler ReceiveDataService;
        /// <summary>
        /// Возвращает сообщение, полученное от службы передачи данных.
        /// </summary>
        public event ReceiveServiceResponseEventHandler ReceiveTransportService;
        /// <summary>
        /// Возвращает сообщение, полученное от службы приложений.
        /// </summary>
        public event ReceiveServiceResponseEventHandler ReceiveApplicationService;
        #endregion

        #region Дополнительные типы
        /// <summary>
        /// Null until an authorization succeeds, and reset to null by Disconnect and Dispose;
        /// members that call it directly need an open connection.
        /// </summary>
        private AppServiceClient Proxy;
        /// <summary>
        /// Connection string hash from the last successful login; Reconnect compares the server's
        /// new hash against it.
        /// </summary>
        private String LastDbConnectionStringHash;
        /// <summary>
        /// Created on the first connect that has database settings and kept across disconnects, so
        /// later connects only rebind it to the new proxy.
        /// </summary>
        private VspDatabase Database;
        /// <summary>
        /// Session subscribed to user and group changes and used to read the current user for
        /// UserRights.
        /// </summary>
        private Session DatabaseSession { get; set; }
        /// <summary>
        /// Queue that runs ProcessResponse for each received message away from the proxy callback.
        /// </summary>
        private VspTaskInvoker ResponseTaskInvoker { get; set; }
        /// <summary>
        /// Recursion is allowed because Connect re-enters the lock in ConnectInternal, and Ping and
        /// ProcessResponse can reach Disconnect while holding it.
        /// </summary>
        internal readonly VspLockerSlim Locker = new VspLockerSlim(nameof(VspClient), LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Null for clients built with the connection-only constructor; ConnectInternal then skips
        /// all database setup and the client carries messages only.
        /// </summary>
        private VspClientDatabaseSettings DatabaseSettings { get; set; }
        #endregion

        #region Конструктор
        /// <summary>
        /// Builds a client without database settings, so connecting it yields no database, no
        /// DataEvent update and no user rights.
        /// </summary>
        public VspClient(VspClientConnectionSettings connectionInfo = null)
        {
            ConnectionInfo = connectionInfo;
            ResponseTaskInvoker = new VspTaskInvoker();
            // A response task that ends with an error disconnects the client.
            ResponseTaskInvoker.CompleteTask += ResponseTaskInvoker_CompleteTask;
            // Seeds the activity time so a fresh client does not look idle before any traffic.
            LastActiveTime = VspCommonHelper.GetTickCount();
            DataEvent = new LockObject<DataEventInfo>(nameof(VspClient) + "." + nameof(DataEvent));
        }

        /// <summary>
        /// Создает новый объект класса VspClient.
        /// </summary>
        /// <param name="cachedTables">Таблицы кеширования.</param>
        /// <param name="dataLayerType">Тип управления моделью базы данных.</param>
        public VspClient(CachedTableCollection cachedTables, DataLayerTypeEnum dataLayerType)
            : this(connectionInfo: null)
        {
            // The first argument becomes the DataSource sent with the authorization request.
            DatabaseSettings = new VspClientDatabaseSettings("{VSpDb:spdef}", cachedTables, dataLayerType);
        }

        private void ResponseTaskInvoker_CompleteTask(Object sender, VspTaskInvokerCompleteTaskEventArgs e)
        {
            // Any error recorded on a ProcessResponse task closes the connection; Disconnect then
            // raises Disconnected.
            if (e.Task.Error != null) Disconnect();
        }
        #endregion

        #region Освобождение ресурсов
        /// <summary>
        /// Освобождает внутренние объекты службы.
        /// </summary>
        public void Dispose()
        {
            // Taken in write mode so disposal cannot interleave with a connect or with response
            // processing.
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                // Repeated calls return without doing anything.
                if (IsDisposed) return;

                IsDisposed = true;

                // Detaches the proxy handlers, disposes the session and the database, and then
                // closes the proxy.
                FreeResources(Proxy, DatabaseSession, Database);
                // Pending queued responses are dropped together with the invoker.
                ResponseTaskInvoker.Dispose();
                IsOpened = false;

                Proxy = null;
                Database = null;

                // Disposed is raised while the write lock is still held, so its handlers run under
                // it.
                Disposed?.Invoke(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Отсоединяет клиент.
        /// </summary>
        public void Disconnect()
        {
            // The lock serializes Disconnect with Connect and with response handling.
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                if (IsOpened)
                {
                    // Only the proxy is released; Database and DatabaseSession stay so that a
                    // later Connect can rebind them with SetDataStore.
                    FreeResources(Proxy);
                    // Discards responses still queued for the old proxy.
                    ResponseTaskInvoker.Clear();
                    IsOpened = false;
                    // Clearing Proxy makes ProcessMessage and Request fail until the next
                    // successful connect.
                    Proxy = null;
                }
            }
            // Raised outside the lock, on every call, whether or not a connection was open.
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Освобождает ресурсы службы.
        /// </summary>
        /// <param name="proxy"></param>
        /// <param name="objectForDispose"></param>
        private void FreeResources(AppServiceClient proxy, params IDisposable[] objectForDispose)
        {
            // Every exception from detaching, disposing or closing is ignored, and the first one
            // also skips the remaining steps.
            try
            {
                if (proxy != null)
                {
                    // The handlers are removed before Close, so events from a proxy that is being
                    // closed no longer reach this client.
                    proxy.ActiveTimeChanged -= proxy_ActiveTimeChanged;
                    proxy.ReceivedResponse -= proxy_ReceivedResponse;
                    proxy.Stopped -= proxy_Stopped;
                }

                // Null entries are skipped, which lets callers pass a session or database that was
                // never created.
                for (Int32 i = 0; i < objectForDispose.Length; i++)
                {
                    if (objectForDispose[i] != null) objectForDispose[i].Dispose();
                }

                // The proxy is closed last, after the database objects that use it as their data
                // store have been disposed.
                if (proxy != null) proxy.Close();
            }
            catch { }
        }
        #endregion

        #region Обработчики
        /// <summary>
        /// Обновляет время последней активности.
        /// </summary>
        private void UpdateActiveTime()
        {
            // Stores a tick count, not a wall-clock time.
            LastActiveTime = VspCommonHelper.GetTickCount();
        }
        private void proxy_ActiveTimeChanged(Object sender, EventArgs e)
        {
            // Fired by the proxy on channel activity, which keeps LastActiveTime current.
            UpdateActiveTime();
        }
        #endregion

        #region Подключение к службе
        /// <summary>
        /// Создает копию объекта.
        /// </summary>
        /// <returns>
        /// Копия объекта.
        /// </returns>
        public VspClient CreateClearClient(CancellationToken cancellationToken)
        {
            // The new client has no database settings, so it carries messages only.
            VspClient client = new VspClient(connectionInfo: null);
            // The connect result is discarded, so callers check IsOpened on the returned client to
            // see whether it connected.
            client.Connect(ConnectionInfo, cancellationToken);
            return client;
        }
        /// <summary>
        /// Создает копию объекта.
        /// </summary>
        /// <returns>
        /// Копия объекта.
        /// </returns>
        public VspClient CreateDataClient(DataLayerTypeEnum dataLayerType, CancellationToken cancellationToken)
        {
            // Shares this client's CachedTables collection, but gets its own VspDatabase and
            // connection.
            VspClient client = new VspClient(cachedTables: DatabaseSettings.CachedTables, dataLayerType: dataLayerType);
            client.Connect(ConnectionInfo, cancellationToken);
            return client;
        }
        /// <summary>
        /// Выполняет повторное подключение к серверу.
        /// </summary>
        /// <returns></returns>
        public VspClientConnectResult Reconnect(CancellationToken cancellationToken)
        {
            // Passing isReconnect as true keeps the database cache and turns on the connection
            // string hash check.
            return Connect(ConnectionInfo, true, cancellationToken);
        }
        /// <summary>
        /// Выполняет подключение к серверу.
        /// </summary>
        public VspClientConnectResult Connect(CancellationToken cancellationToken, Boolean logSuccessfulLogin = false)
        {
            // A fresh connect clears the cache of an existing Database before rebinding it.
            return Connect(ConnectionInfo, isReconnect: false, cancellationToken: cancellationToken, logSuccessfulLogin);
        }
        /// <summary>
        /// Выполняет подключение к серверу.
        /// </summary>
        public VspClientConnectResult Connect(VspClientConnectionSettings connectionInfo, CancellationToken cancellationToken, Boolean logSuccessfulLogin = false)
        {
            return Connect(connectionInfo, isReconnect: false, cancellationToken: cancellationToken, logSuccessfulLogin);
        }
        /// <summary>
        /// Выполняет подключение к серверу.
        /// </summary>
        /// <param name="connectionInfo"></param>
        /// <param name="isReconnect">Если false, то в случае синхронизации выполняется сброс кеша сессии кеширования.</param>
        private VspClientConnectResult Connect(VspClientConnectionSettings connectionInfo, Boolean isReconnect, CancellationToken cancellationToken, Boolean logSuccessfulLogin = false)
        {
            // The wait for the lock can be cancelled; a null connectionInfo throws here, outside
            // the try in ConnectInternal, so it is not turned into a result.
            using (LockTicket.Create(Locker, LockTypeEnum.Write, cancellationToken))
            {
                ConnectionInfo = connectionInfo ?? throw new ArgumentNullException(nameof(connectionInfo));
                // Runs under the recursive write lock, which ConnectInternal takes again.
                return ConnectInternal(connectionInfo, isReconnect, cancellationToken, logSuccessfulLogin);
            }
        }
        private VspClientConnectResult ConnectInternal(VspClientConnectionSettings connectionInfo, Boolean isReconnect, CancellationToken cancellationToken, Boolean logSuccessfulLogin = false)
        {
            // Re-entered by the same thread with a recursive write lock, so there is no deadlock.
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                // Connecting an open client throws instead of returning a result, so callers have
                // to Disconnect first.
                if (IsOpened) throw new InvalidOperationException("Коммуникационный объект уже находится в открытом состоянии.");

                // Kept as locals so that the finally block can release a proxy whose login failed.
                AppServiceClient proxy = null;
                VspDatabase db = null;
                VspClientConnectResult result = new VspClientConnectResult();

                try
                {
                    // User names containing a backslash send the password unchanged; any other
                    // user sends a key that CryptHelper derives from the stored hashed password.
                    // DataSource is null when there are no database settings.
                    VspContentAuthorizationRequest contentAuthRequest = new VspContentAuthorizationRequest()
                    {
                        User = connectionInfo.User,
                        Password = connectionInfo.User.Contains("\\") ? connectionInfo.Password : CryptHelper.GetHashedPasswordKeyFromHashedPassword(connectionInfo.Password),
                        OsUser = connectionInfo.OsUser,
                        DataSource = DatabaseSettings == null ? null : DatabaseSettings.DataSource,
                        ProductVersion = VspGlobal.ProductVersion,
                        ProtocolVersion = new Version("1.0"),
                        InstanceId = VspGlobal.RegistrySettings.InstanceId,
                        LogSuccessfulLogin = logSuccessfulLogin,
                        ChangePassword = connectionInfo.ChangePassword,
                        NewPassword = connectionInfo.NewPassword
                    };
                    // Both endpoints use node 0 because SystemNodeId is only known after this
                    // reply, and callbacks are off for the login exchange.
                    VspGrpcRequest requestMessage = new VspGrpcRequest();
                    requestMessage.SetSender(VspMessageEndPointTypeEnum.Client, systemNodeId: 0);
                    requestMessage.SetRecipient(VspMessageEndPointTypeEnum.AppService, systemNodeId: 0);
                    requestMessage.AllowCallback = false;
                    requestMessage.SetData(contentAuthRequest);

                    VspContentResponse contentResponse;
                    proxy = new AppServiceClient();
                    // Builds an http URI from Address and Port, opens the channel with
                    // ConnectTimeOut in seconds as the timeout, sends the login request and
                    // decodes the reply.
                    contentResponse = proxy.Open(new Uri($"http://{connectionInfo.Address}:{connectionInfo.Port}"), cancellationToken, TimeSpan.FromSeconds(connectionInfo.ConnectTimeOut), requestMessage)
                        .GetData<VspContentResponse>();
                    // Every failure branch throws; the catch blocks below turn the exception into
                    // result.Error, and the account-state branches also set NeedClear and
                    // ErrorCode so the caller can demand a new login.
                    if (contentResponse.Error != ErrorEnum.Ok)
                    {
                        String errorMessage = "Не удалось выполнить вход.\r\n" + contentResponse.Error.GetDescription();
                        if (contentResponse is VspContentAuthorizationResponse authContentResponse)
                        {
                            // A non-blank server message replaces the built-up text, for the
                            // Unauthorized and generic cases.
                            if (!authContentResponse.ErrorMessage.IsNullOrWhiteSpace()) errorMessage = authContentResponse.ErrorMessage;
                        }
                        // Unauthorized does not set NeedClear or ErrorCode; only the exception
                        // message reaches the caller.
                        if (contentResponse.Error == ErrorEnum.Unauthorized) throw new UnauthorizedAccessException(errorMessage);
                        else if (contentResponse.Error == ErrorEnum.AccountLocked0)
                        {
                            // The account-state branches each set NeedClear and store the server
                            // error code before throwing.
                            result.NeedClear = true;
                            result.ErrorCode = contentResponse.Error;
                            throw new UnauthorizedAccessException("Пользователь был заблокирован. Необходимо выполнить новый вход.");
                        }
                        else if (contentResponse.Error == ErrorEnum.AccountUnlocked0)
                        {
                            result.NeedClear = true;
                            result.ErrorCode = contentResponse.Error;
                            throw new UnauthorizedAccessException("Пользователь ранее был заблокирован, но блокировка уже снята. Необходимо выполнить новый вход.");
                        }
                        else if (contentResponse.Error == ErrorEnum.AccountMustChangePassword0)
                        {
                            result.NeedClear = true;
                            result.ErrorCode = contentResponse.Error;
                            // The password rules come back in result.Data, so the caller can run a
                            // password change.
                            result.Data = contentResponse.GetData<AccountValidationSettings>();
                            throw new UnauthorizedAccessException(contentResponse.Error.GetDescription());
                        }
                        else if (contentResponse.Error == ErrorEnum.AccountPasswordExpired0)
                        {
                            result.NeedClear = true;
                            result.ErrorCode = contentResponse.Error;
                            throw new UnauthorizedAccessException(contentResponse.Error.GetDescription());
                        }
                        else if (contentResponse.Error == ErrorEnum.InvalidXmlConfiguration)
                        {
                            // This case sets ErrorCode but not NeedClear, and prefers the server's
                            // Message text.
                            result.ErrorCode = contentResponse.Error;
                            throw new UnauthorizedAccessException(contentResponse.Message ?? contentResponse.Error.GetDescription());
                        }
                        else throw new Exception(errorMessage);
                    }
                    // A successful reply is expected to be an authorization response; any other
                    // type raises an InvalidCastException, which the generic catch stores as the
                    // error.
                    result.AuthorizationResult = (VspContentAuthorizationResponse)contentResponse;

                    // On a reconnect, a changed database connection string on the server side
                    // stops the attempt. The check is skipped on a first connect or when no hash
                    // was stored.
                    if (isReconnect && LastDbConnectionStringHash != null && LastDbConnectionStringHash != result.AuthorizationResult.DbConnectionStringHash)
                    {
                        result.NeedClear = true;
                        throw new Exception("Подключение к базе данных изменено. Необходимо повторно выполнить вход.");
                    }

                    // Updated only after the hash check, so a rejected reconnect keeps the old
                    // hash.
                    LastDbConnectionStringHash = result.AuthorizationResult.DbConnectionStringHash;
                    UserId = result.AuthorizationResult.UserId;
                    SystemNodeId = result.AuthorizationResult.SystemNodeId;

                    // The handlers are attached only once authorization has passed; FreeResources
                    // detaches them again if a later step fails.
                    proxy.ActiveTimeChanged += proxy_ActiveTimeChanged;
                    proxy.ReceivedResponse += proxy_ReceivedResponse;
                    proxy.Stopped += proxy_Stopped;

                    // Clients without database settings skip the data event, database and user
                    // rights setup.
                    if (DatabaseSettings != null)
                    {
                        // DataEvent is written under its own lock, with cancellation.
                        using (var t = DataEvent.Write(cancellationToken))
                        {
                            // Takes the data event that came with the login reply; if there is
                            // none, it asks the service for it with a separate request from this
                            // node.
                            if (result.AuthorizationResult.DataEvent != null) t.Object = result.AuthorizationResult.DataEvent;
                            else t.Object = proxy.ProcessMessage<VspContentDataEventResponse>(false, new VspContentDataEventRequest(),
                                    new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, SystemNodeId), new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, SystemNodeId),
                                    cancellationToken).DataEvent;
                        }

                        // The first connect builds the database on this proxy, opens a subscribed
                        // session and subscribes this client to user, user group and group
                        // membership changes.
                        if (Database == null)
                        {
                            db = new VspDatabase(proxy, DatabaseSettings.DataLayerType, DatabaseSettings.CachedTables);
                            Database = db;
                            // This session is the one UpdateUserInfo reads the current user from.
                            DatabaseSession = Database.CreateSession(subscribe: true);
                            Database.SubscribeToDataEvents(DatabaseSession, this, SubscriberTarget.Other,
                                VspDataHelper.XpoClasses.DbUser,
                                VspDataHelper.XpoClasses.DbUserGroupItem,
                                VspDataHelper.XpoClasses.DbUserGroup);
                        }
                        else
                        {
                            // A plain connect discards cached data, while a reconnect keeps it to
                            // resume the caching session.
                            if (!isReconnect) Database.ClearCache();
                            // Points the existing database at the new proxy in place of the closed
                            // one.
                            Database.SetDataStore(proxy);
                        }

                        // Proxy is assigned before UpdateUserInfo, and IsOpened is set after it,
                        // so the rights are loaded before the client counts as open.
                        Proxy = proxy;
                        UpdateUserInfo();
                    }
                    else Proxy = proxy;
                    // Set last; the finally block relies on it to decide whether the proxy has to
                    // be released.
                    IsOpened = true;
                }
                catch (EndpointNotFoundException ex)
                {
                    // The original exception is logged, and the caller gets a new
                    // EndpointNotFoundException with the default message.
                    VspLog.Default?.Write(VspLogMessageType.Error, DefaultErrorMessage, ex);
                    result.Error = new EndpointNotFoundException(DefaultErrorMessage);
                }
                catch (UnauthorizedAccessException ex)
                {
                    // Kept as is, so the caller sees the login or account-state message.
                    VspLog.Default?.Write(VspLogMessageType.Error, DefaultErrorMessage, ex);
                    result.Error = ex;
                }
                catch (RpcException ex)
                {
                    // RPC failures reach the caller only as a plain exception with the default
                    // message; the details go to the log.
                    VspLog.Default?.Write(VspLogMessageType.Error, DefaultErrorMessage, ex);
                    result.Error = new Exception(DefaultErrorMessage);
                }
                catch (Exception ex)
                {
                    VspLog.Default?.Write(VspLogMessageType.Error, DefaultErrorMessage, ex);
                    // Includes the hash mismatch, the cast failure and the generic login errors.
                    result.Error = ex;
                }
                finally
                {
                    // Releases the proxy of any failed attempt; a successful one is left open.
                    if (!IsOpened) FreeResources(proxy);
                }
                // Reached in every caught case, so callers inspect Error, NeedClear and ErrorCode
                // rather than catching exceptions.
                return result;
            }
        }
        private void UpdateUserInfo()
        {
            try
            {
                // The old value is kept to decide whether UserRightsChanged must fire.
                UserRightsInfo oldUserRights = UserRights;

                // The second argument makes XPO reload the user from the data store instead of
                // returning the cached copy.
                SpDef.DbUser user = DatabaseSession.GetObjectByKey<SpDef.DbUser>(UserId, true);
                UserRights = UserRightsInfo.GetUserRightsInfo(user);
                // The event goes through VspThread.SendEventSafe, and only when someone subscribes
                // and the rights actually changed.
                if (UserRightsChanged != null && !UserRights.Equals(oldUserRights)) VspThread.SendEventSafe(UserRightsChanged, this, EventArgs.Empty);
            }
            catch
            {
                // Any failure, including a missing session, leaves the user with empty rights and
                // raises no event.
                UserRights = UserRightsInfo.Empty;
            }
        }
        #endregion

        #region ISubscriberTo 
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Only events from the local source refresh the rights.
            if (args.Source != DataEventSourceEnum.Local) return;
            // Matches the three classes this client subscribed to in ConnectInternal.
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbUser ||
                args.ClassInfo == VspDataHelper.XpoClasses.DbUserGroupItem ||
                args.ClassInfo == VspDataHelper.XpoClasses.DbUserGroup)
            {
                UpdateUserInfo();
            }
        }
        #endregion

        #region Дополнительные методы работы
        /// <summary>
        /// Выполняет запрос и получает ответ.
        /// </summary>
        /// <typeparam name="T">Тип содержимого ответа.</typeparam>
        /// <param name="allowCallback">Признак разрешения обратного вызова.</param>
        /// <param name="contentRequest">Содержимое запроса.</param>
        /// <param name="notUsed">Не используется.</param>
        /// <returns>Ответ.</returns>
        public T ProcessMessage<T>(Boolean allowCallback, VspContentRequest contentRequest, CancellationToken cancellationToken, Boolean notUsed = false) where T : VspContentResponse
        {
            // Both endpoints carry the SystemNodeId from login; this needs an open connection
            // because Proxy is null otherwise, and notUsed is ignored.
            return Proxy.ProcessMessage<T>(allowCallback, contentRequest, new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, SystemNodeId),
                    new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, SystemNodeId), cancellationToken);
        }
        /// <summary>
        /// Выполняет запрос и получает ответ.
        /// </summary>
        /// <typeparam name="T">Тип содержимого ответа.</typeparam>
        /// <param name="allowCallback">Признак разрешения обратного вызова.</param>
        /// <param name="contentRequest">Содержимое запроса.</param>
        /// <param name="notUsed">Не используется.</param>
        /// <returns>Ответ.</returns>
        public T ProcessMessage<T>(Boolean allowCallback, VspContentRequest contentRequest, VspMessageEndPoint recipient, CancellationToken cancellationToken, Boolean notUsed = false) where T : VspContentResponse
        {
            // Same as the overload above, except that the caller chooses the recipient, for
            // example the transport service on another node.
            return Proxy.ProcessMessage<T>(allowCallback, contentRequest, new VspMessageEndPoint(VspMessageEndPointTypeEnum.Client, SystemNodeId), recipient, cancellationToken);
        }

        public void SubscribeToDataEvents(Session session, ISubscriber subscriber, SubscriberTarget target)
        {
            // Database is null for clients without database settings, so these subscription
            // helpers need a client with database settings that has connected once.
            Database.SubscribeToDataEvents(session, subscriber, target);
        }
        public void SubscribeToDataEvents(Session session, ISubscriber subscriber, SubscriberTarget target, params Type[] objectTypes)
        {
            Database.SubscribeToDataEvents(session, subscriber, target, objectTypes);
        }
        public void SubscribeToDataEvents(Session session, ISubscriber subscriber, SubscriberTarget target, params XPClassInfo[] classInfoArray)
        {
            Database.SubscribeToDataEvents(session, subscriber, target, classInfoArray);
        }

        /// <summary>
        /// Each factory here forwards to Database and has the same precondition as the subscription
        /// helpers.
        /// </summary>
        public VspSimpleDataLayer CreateDataLayerSpDef()
        {
            return Database.CreateDataLayerSpDef();
        }
        public VspUnitOfWork CreateVspUnitOfWork(Boolean subscribe = true)
        {
            return Database.CreateVspUnitOfWork(subscribe);
        }
        public UnitOfWork CreateUnitOfWork(Boolean subscribe = true)
        {
            return Database.CreateUnitOfWork(subscribe);
        }
        public VspDataSession<UnitOfWork, UnitOfWork> CreateSessionBag(Boolean subscribe = true)
        {
            return Database.CreateSessionBag<UnitOfWork, UnitOfWork>(subscribe);
        }

        /// <summary>
        /// Does nothing for clients that never built a database.
        /// </summary>
        public void SyncDataEvents(DataEventInfo assignDataEvent = null)
        {
            if (Database != null) Database.SyncDataEvents(assignDataEvent);
        }
        /// <summary>
        /// Вызывается после закрытия канала.
        /// </summary>
        private void proxy_Stopped(Object sender, EventArgs e)
        {
            // Closing the proxy channel ends in Disconnect, which raises Disconnected.
            Disconnect();
        }
        #endregion

        #region IVspService
        public VspGrpcResponse Request(VspGrpcRequest message, CancellationToken cancellationToken)
        {
            // Sent straight through the proxy, without the lock or an IsOpened check.
            return Proxy.Request(message, cancellationToken);
        }
        #endregion

        #region Обработчики событий
        /// <summary>
        /// Вызывается при получении сообщения в качестве ответа сервера.
        /// </summary>
        private void proxy_ReceivedResponse(Object sender, VspServiceClientResponseEventArgs e)
        {
            // Messages that arrive while the client is closed, disposed or cancelled are dropped;
            // accepted ones count as activity.
            if (!IsOpened || IsDisposed || ResponseTaskInvoker == null || e.CancellationToken.IsCancellationRequested) return;
            UpdateActiveTime();

            // Queued on the invoker so the proxy callback returns at once; an error from
            // ProcessResponse ends in Disconnect through CompleteTask.
            VspTask task = new VspTask(new Action<VspGrpcResponse, CancellationToken>(ProcessResponse), e.Message, e.CancellationToken);
            ResponseTaskInvoker.Add(task);
        }
        /// <summary>
        /// Обработчик полученного сообщения.
        /// </summary>
        private void ProcessResponse(VspGrpcResponse message, CancellationToken ct)
        {
            // Checked again because the state can change between queueing and running.
            if (!IsOpened || IsDisposed || ResponseTaskInvoker == null || ct.IsCancellationRequested) return;

            // The write lock orders message handling with Connect, Disconnect and Dispose.
            using (LockTicket.Create(Locker, LockTypeEnum.Write, ct))
            {
                // Dispatch goes by sender type; messages from any other sender are ignored.
                if (message.SenderType == VspMessageEndPointTypeEnum.AppService)
                {
                    VspContent content = message.GetData();
                    // Only data event responses update DataEvent, and only while the client is
                    // still open.
                    if (!IsDisposed && IsOpened)
                    {
                        if (content is VspContentDataEventResponse cont)
                        {
                            // Debug builds print the age of each received data event to the
                            // console.
                            if (VspGlobal.IsDebug) Console.WriteLine($"{DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss")} - DbEvent: {cont.DataEvent.Age}");
                            // The newest event from the service replaces the stored one.
                            using (var t = DataEvent.Write(ct))
                            {
                                t.Object = cont.DataEvent;
                            }
                        }
                    }
                    // Subscriber exceptions are swallowed so that they do not fail the task, which
                    // would otherwise disconnect the client.
                    if (ReceiveApplicationService != null)
                    {
                        try
                        {
                            ReceiveApplicationService(this, new ReceiveServiceResponseEventArgs(message, content, DateTimeOffset.Now, ct));
                        }
                        catch { }
                    }
                }
                else if (message.SenderType == VspMessageEndPointTypeEnum.TransportService)
                {
                    if (ReceiveTransportService != null)
                    {
                        try
                        {
                            // The content is decoded only when someone subscribes.
                            ReceiveTransportService(this, new ReceiveServiceResponseEventArgs(message, message.GetData(), DateTimeOffset.Now, ct));
                        }
                        catch { }
                    }
                }
                else if (message.SenderType == VspMessageEndPointTypeEnum.DataService)
                {
                    if (ReceiveDataService != null)
                    {
                        try
                        {
                            ReceiveDataService(this, new ReceiveServiceResponseEventArgs(message, message.GetData(), DateTimeOffset.Now, ct));
                        }
                        catch { }
                    }
                }
            }
        }
        #endregion

        #region Ping
        /// <summary>
        /// Проверяет активность подключения к службе приложений.
        /// </summary>
        /// <returns></returns>
        public Boolean Ping(CancellationToken cancellationToken)
        {
            // Zero wait: if another caller holds the lock, no ticket is returned.
            using (var ticket = LockTicket.Create(Locker, LockTypeEnum.Write, TimeSpan.Zero, cancellationToken))
            {
                // A busy lock makes Ping report false without contacting the server.
                if (ticket == null) return false;

                try
                {
                    // Nothing is sent while the client is closed, and Ping still returns true.
                    if (Proxy != null && IsOpened)
                    {
                        // Endpoint fields are set directly with the SystemNodeId from login,
                        // unlike the node-0 login request.
                        VspGrpcRequest message = new VspGrpcRequest();
                        message.SenderType = VspMessageEndPointTypeEnum.Client;
                        message.SenderSystemNodeId = SystemNodeId;
                        message.RecipientType = VspMessageEndPointTypeEnum.AppService;
                        message.RecipientSystemNodeId = SystemNodeId;
                        message.AllowCallback = false;
                        message.SetData(new VspContentPingRequest());

                        // Any exception from the request or from HandleError disconnects the
                        // client.
                        Request(message, cancellationToken).HandleError();
                    }
                }
                catch
                {
                    Disconnect();
                }
                // True whenever the lock was obtained, even when the client was closed or has just
                // disconnected, so callers read IsOpened for the link state.
                return true;
            }
        }
        #endregion

        #region TransportService
        /// <summary>
        /// Возвращает список устройств, которые поддерживают удаленную настройку.
        /// </summary>
        public List<DeviceDescription> GetDevices(int systemNodeId, CancellationToken cancellationToken)
        {
            // Any exception, such as a closed client with no Proxy, ends in the null return below.
            try
            {
                TsRequestContent contentRequest = new TsRequestContent();
                contentRequest.CommandType = TransportServiceCommandEnum.GetDevices;
                contentRequest.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;
                // Sent to the transport service on the given node, which stops at the first error.
                TsResponseContent response = ProcessMessage<TsResponseContent>(false, contentRequest, new VspMessageEndPoint(VspMessageEndPointTypeEnum.TransportService, systemNodeId), cancellationToken);
                if (response.Error == ErrorEnum.Ok)
                {
                    return response.ComDevices;
                }
            }
            catch { }
            // Null means failure, which the caller cannot tell apart from an exception.
            return null;
        }
        /// <summary>
        /// Возвращает список устройств, которые поддерживают удаленную настройку.
        /// </summary>
        public async Task<List<DeviceDescription>> GetDevicesAsync(int systemNodeId, CancellationToken cancellationToken) => await Task.Run(() => GetDevices(systemNodeId, cancellationToken));

        /// <summary>
        /// Проверяет, открыт ли TCP порт на указанном устройстве.
        /// </summary>
        public List<DeviceDescription> CheckTcpPort(int systemNodeId, int numberport, CancellationToken cancellationToken)
        {
            try
            {
                TsRequestContent contentRequest = new TsRequestContent();
                // The port travels as decimal text; the answer has the same list shape as
                // GetDevices and is null on any failure.
                contentRequest.ValueRequest = numberport.ToString();
                contentRequest.CommandType = TransportServiceCommandEnum.CheckTcpPort;
                contentRequest.ParamEvents = ResponseEventTypeEnum.StopOnFirstError;
                TsResponseContent response = ProcessMessage<TsResponseContent>(false, contentRequest, new VspMessageEndPoint(VspMessageEndPointTypeEnum.TransportService, systemNodeId), cancellationToken);
                if (response.Error == ErrorEnum.Ok)
                {
                    return response.ComDevices;
                }
            }
            catch { }
            return null;
        }
        #endregion

        #region
        /// <summary>
        /// These storage helpers forward to Database and need a client that has connected with
        /// database settings.
        /// </summary>
        public string[] GetStorageTablesList(string dataSource, bool includeViews)
        {
            return Database.GetStorageTablesList(dataSource, includeViews);
        }

        public bool AllowShrinkDatabase(string dataSource)
        {
            return Database.AllowShrinkDatabase(dataSource);
        }
        public bool ShrinkDatabase(string dataSource)
        {
            return Database.ShrinkDatabase(dataSource);
        }
        #endregion

        #region Общие
        public void ThrowExceptionIfDenyDeleteSpecificObjects(IEnumerable<PersistentBase> objects)
        {
            // Server nodes are checked first, then system report file name templates.
            SpDef.DbSystemNode[] systemNodes = objects.OfType<SpDef.DbSystemNode>().ToArray();

            if (systemNodes.Length > 0)
            {
                // Compares against the SystemNodeId of the shared Default client, not of this
                // instance.
                if (systemNodes.Any(c => c.Id == Default.SystemNodeId)) throw new UserException("Невозможно удалить текущий экземпляр сервера.");

                // The used ids are read through the session of the first node in the list.
                var usedIds = CommonProperties.GetUsedSystemNodeIds(systemNodes[0].Session);
                if (systemNodes.Any(c => usedIds.Contains(c.Id)))
                {
                    throw new UserException("Невозможно удалить экземпляр сервера, который используется в качестве сервера лицензий или сервера общих задач.");
                }
            }

            // In debug builds, templates with a non-null Code may be deleted.
            if (!VspGlobal.IsDebug)
            {
                if (objects.OfType<SpDef.DbReportFileNameTemplate>().Any(it => it.Code != null)) throw new UserException("Невозможно удалить системный шаблон имен файлов отчетов.");
            }
        }
        public void ThrowExceptionIfDenyDeleteObjects(IEnumerable<PersistentBase> objects)
        {
            // Lists the rights needed to delete these objects and keeps those the user is denied;
            // every missing right goes into a single exception.
            UserRightEnum[] missingRights = UserRightHelper.GetRightsForDeleteObjects(objects).Where(it => UserRights.Deny(it)).ToArray();
            if (missingRights.Length > 0)
            {
                throw new AccessRightExeption(missingRights);
            }
        }

        public void DeleteObjectsFromDb(IEnumerable<PersistentBase> objects)
        {
            // Groups objects by XPO class so that each class is loaded with one GetObjectsByKey
            // call; the hash sets drop duplicates.
            Dictionary<XPClassInfo, HashSet<PersistentBase>> dict = new Dictionary<XPClassInfo, HashSet<PersistentBase>>();
            HashSet<PersistentBase> hashSet;

            foreach (var item in objects)
            {
                if (!dict.TryGetValue(item.ClassInfo, out hashSet))
                {
                    hashSet = new HashSet<PersistentBase>();
                    dict.Add(item.ClassInfo, hashSet);
                }
                hashSet.Add(item);
            }

            // Objects are reloaded by key in a new unit of work, so the caller's sessions are left
            // untouched and every delete is committed together.
            using (var uow = Database.CreateUnitOfWork())
            {
                foreach (var item in dict)
                {
                    // Each key comes from the object's own session, and the true argument reloads
                    // the objects from the data store.
                    var objs = uow.GetObjectsByKey(item.Key, item.Value.Select(c => c.Session.GetKeyValue(c)).ToList(), true);
                    uow.Delete(objs);
                }
                // One commit covers every class; if it fails, nothing was deleted.
                uow.CommitChanges();
            }
        }
        public HashSet<PersistentBase> GetObjectsToDelete(IEnumerable<PersistentBase> objects)
        {
            // Widens the input into the set of objects that must be deleted with it, following
            // references in a fixed order; each step reads the set as it stands at that point, so
            // moving a step can miss dependents.
            HashSet<PersistentBase> result = objects.ToHashSet();

            if (result.Any())
            {
                // Every query below runs in the session of the first object; for empty input the
                // empty set is returned.
                Session session = result.First().Session;

                SpDef.DbScheme[] schemeToDelete = result.OfType<SpDef.DbScheme>().ToArray();
                SpDef.DbEquipType[] equipTypeToDelete = result.OfType<SpDef.DbEquipType>().ToArray();
                // Equipment of any equipment type being deleted.
                result.AddRange(new XPQuery<SpDef.DbEquip>(session).Where(it => equipTypeToDelete.Contains(it.EquipTypeId)));

                SpDef.DbEquip[] equipsToDelete = result.OfType<SpDef.DbEquip>().ToArray();
                // For a group connection marked IsAlone, the group goes too when the equipment
                // being deleted is its only top-level device (null EquipId); with two such devices
                // the count is 2 and the group stays.
                foreach (var equip in equipsToDelete.Where(equip => equip.GroupConnectionId != null && equip.EquipId == null && equip.GroupConnectionId.IsAlone))
                    if (new XPQuery<SpDef.DbEquip>(session).Where(c => c.GroupConnectionId == equip.GroupConnectionId).ToArray().Where(it => it.EquipId == null).Count() == 1)
                        result.Add(equip.GroupConnectionId);

                SpDef.DbSystemNode[] systemNodeToDelete = result.OfType<SpDef.DbSystemNode>().ToArray();
                // Group connections that belong to server nodes being deleted.
                result.AddRange(new XPQuery<SpDef.DbGroupConnection>(session).Where(it => systemNodeToDelete.Contains(it.SystemNodeId)));

                SpDef.DbGroupConnection[] groupConnectionsToDelete = result.OfType<SpDef.DbGroupConnection>().ToArray();
                // Equipment inside group connections being deleted, including groups added in the
                // step above.
                result.AddRange(new XPQuery<SpDef.DbEquip>(session).Where(it => groupConnectionsToDelete.Contains(it.GroupConnectionId)));
                equipsToDelete = result.OfType<SpDef.DbEquip>().ToArray();
                // Adds equipment whose EquipId points to equipment already in the set; this pass
                // runs once.
                result.AddRange(new XPQuery<SpDef.DbEquip>(session)
                    .Where(it => equipsToDelete.Contains(it.EquipId)));
                // Refreshed so that the later steps see the equipment added above.
                equipsToDelete = result.OfType<SpDef.DbEquip>().ToArray();

                SpDef.DbEquipList[] equipListsToDelete = result.OfType<SpDef.DbEquipList>().ToArray();
                // List items of deleted equipment, then items of deleted lists.
                result.AddRange(new XPQuery<SpDef.DbEquipListItem>(session).Where(it => equipsToDelete.Contains(it.EquipId)));
                result.AddRange(new XPQuery<SpDef.DbEquipListItem>(session).Where(it => equipListsToDelete.Contains(it.EquipListId)));

                SpDef.DbAddress[] addressesToDelete = result.OfType<SpDef.DbAddress>().ToArray();
                // Each pass finds the child addresses of the addresses found in the previous pass
                // and stops when a pass finds none; for a chain A to B to C, the passes find B,
                // then C, then nothing.
                while (addressesToDelete.Length > 0)
                {
                    // Reuses the variable for the current level, which is why the full list is
                    // read again afterwards.
                    addressesToDelete = new XPQuery<SpDef.DbAddress>(session).Where(it => addressesToDelete.Contains(it.AddressId)).ToArray();
                    result.AddRange(addressesToDelete);
                }
                // Now holds the starting addresses together with every descendant found.
                addressesToDelete = result.OfType<SpDef.DbAddress>().ToArray();
                // Nodes at deleted addresses, then node equipment of those nodes and of deleted
                // equipment.
                result.AddRange(new XPQuery<SpDef.DbNode>(session).Where(it => addressesToDelete.Contains(it.AddressId)));
                SpDef.DbNode[] nodesToDelete = result.OfType<SpDef.DbNode>().ToArray();
                result.AddRange(new XPQuery<SpDef.DbNodeEquip>(session).Where(it => nodesToDelete.Contains(it.NodeId)));
                result.AddRange(new XPQuery<SpDef.DbNodeEquip>(session).Where(it => equipsToDelete.Contains(it.EquipId)));
                SpDef.DbNodeEquip[] nodeEquipsToDelete = result.OfType<SpDef.DbNodeEquip>().ToArray();
                // Measuring schemes linked through deleted node equipment, deleted nodes or
                // deleted schemes.
                result.AddRange(new XPQuery<SpDef.DbMeasureScheme>(session).Where(it => nodeEquipsToDelete.Contains(it.NodeEquipId)));
                result.AddRange(new XPQuery<SpDef.DbMeasureScheme>(session).Where(it => nodesToDelete.Contains(it.NodeId)));
                result.AddRange(new XPQuery<SpDef.DbMeasureScheme>(session).Where(it => schemeToDelete.Contains(it.SchemeId)));
                SpDef.DbMeasureScheme[] measureSchemesToDelete = result.OfType<SpDef.DbMeasureScheme>().ToArray();
                SpDef.DbMeasureSchemeList[] measureSchemeListsToDelete = result.OfType<SpDef.DbMeasureSchemeList>().ToArray();
                // List items of deleted lists and of deleted measuring schemes.
                result.AddRange(new XPQuery<SpDef.DbMeasureSchemeListItem>(session).Where(it => measureSchemeListsToDelete.Contains(it.MeasureSchemeListId)));
                result.AddRange(new XPQuery<SpDef.DbMeasureSchemeListItem>(session).Where(it => measureSchemesToDelete.Contains(it.MeasureSchemeId)));
                // Sets of deleted equipment types, then their parameters and equipment links, plus
                // those of deleted equipment.
                result.AddRange(new XPQuery<SpDef.DbSet>(session).Where(it => equipTypeToDelete.Contains(it.EquipTypeId)));
                SpDef.DbSet[] setsToDelete = result.OfType<SpDef.DbSet>().ToArray();
                result.AddRange(new XPQuery<SpDef.DbSetParam>(session).Where(it => setsToDelete.Contains(it.SetId)));
                result.AddRange(new XPQuery<SpDef.DbSetParam>(session).Where(it => equipsToDelete.Contains(it.EquipId)));
                result.AddRange(new XPQuery<SpDef.DbSetEquip>(session).Where(it => setsToDelete.Contains(it.SetId)));
                result.AddRange(new XPQuery<SpDef.DbSetEquip>(session).Where(it => equipsToDelete.Contains(it.EquipId)));
                // Symbol schemes of deleted types, measuring schemes and schemes, then their
                // equipment links and the links of deleted equipment.
                result.AddRange(new XPQuery<SpDef.DbSymbolScheme>(session).Where(it => equipTypeToDelete.Contains(it.EquipTypeId)));
                result.AddRange(new XPQuery<SpDef.DbSymbolScheme>(session).Where(it => measureSchemesToDelete.Contains(it.MeasureSchemeId)));
                result.AddRange(new XPQuery<SpDef.DbSymbolScheme>(session).Where(it => schemeToDelete.Contains(it.SchemeId)));
                SpDef.DbSymbolScheme[] symbolSchemeToDelete = result.OfType<SpDef.DbSymbolScheme>().ToArray();
                result.AddRange(new XPQuery<SpDef.DbSymbolSchemeEquip>(session).Where(it => symbolSchemeToDelete.Contains(it.SymbolSchemeId)));
                result.AddRange(new XPQuery<SpDef.DbSymbolSchemeEquip>(session).Where(it => equipsToDelete.Contains(it.EquipId)));
                SpDef.DbMeasureSchemeGroup[] measureSchemeGroupToDelete = result.OfType<SpDef.DbMeasureSchemeGroup>().ToArray();
                // Group items of deleted groups and of deleted measuring schemes; this is the last
                // step, so nothing depending on these items is collected.
                result.AddRange(new XPQuery<SpDef.DbMeasureSchemeGroupItem>(session).Where(it => measureSchemeGroupToDelete.Contains(it.MeasureSchemeGroupId)));
                result.AddRange(new XPQuery<SpDef.DbMeasureSchemeGroupItem>(session).Where(it => measureSchemesToDelete.Contains(it.MeasureSchemeId)));
            }

            // Objects found by several steps appear once, because result is a hash set.
            return result;
        }
        #endregion
    }
}
