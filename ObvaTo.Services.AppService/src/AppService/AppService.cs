/*
 * Serves a client of the application service: it signs the user in against the configured
 * database, may open a data store the client names, and then answers or forwards the client's
 * requests. Request decides where a message goes. Local messages go to OnRequest, which tries
 * DataStoreRequest first and otherwise hands the request to the main task. Other messages go to a
 * cached proxy that GetProxyService picks by endpoint type and node id. Proxy replies, proxy
 * disconnects and data events all flow back through ResponseToInvoker. Store requests depend on
 * the DataStore that Authorize sets; Dispose unsubscribes and releases the proxies, file streams
 * and SQL connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Update;
using ObvaTo.Guardant;

namespace ObvaTo.Services.AppService
{
    /// <summary>
    /// Per-instance state is the sign-in result, the data store, the file streams and three proxy
    /// caches, all released in Dispose.
    /// </summary>
    internal class AppService : VspServerListenService, IVspService
    {
        /// <summary>
        /// Day-first timestamp with four fractional-second digits, used here to prefix the proxy
        /// debug log lines.
        /// </summary>
        internal const string ConsoleDateTimeFormat = "dd.MM.yyyy HH:mm:ss:ffff";

        #region Свойства
        /// <summary>
        /// Set only at the end of a successful Authorize; a later failed attempt does not clear an
        /// earlier success.
        /// </summary>
        internal VspContentAuthorizationResponse Authorization { get; private set; } = null;
        /// <summary>
        /// Store opened from the data source named at sign-in; while it is null, DataStoreRequest
        /// answers Unauthorized. Dispose closes it only when it is a ConnectionProviderSql.
        /// </summary>
        internal IDataStore DataStore { get; private set; } = null;
        /// <summary>
        /// Created in Authorize together with DataStore and wraps the same store.
        /// </summary>
        internal DataStoreService DataStoreService { get; private set; } = null;
        /// <summary>
        /// Open file streams guarded by a LockObject; read or change the list only through a Write
        /// ticket, as Dispose does.
        /// </summary>
        internal LockObject<List<FilePathStream>> FilePathStreams { get; private set; }
        #endregion

        public AppService() : base()
        {
            // The three caches are keyed by system node id and filled lazily by GetProxyService,
            // one cache per endpoint type, so one node can have a transport, a data and an
            // application proxy at the same time.
            transportServices = new Dictionary<int, VspProxyService>();
            dataServices = new Dictionary<int, VspProxyService>();
            appServices = new Dictionary<int, VspProxyService>();

            // The lock is named after the class and property, giving "AppService.FilePathStreams";
            // the constructor takes both arguments by ref, so locals are needed.
            var syncName = nameof(AppService) + "." + nameof(FilePathStreams);
            var filePathStreams = new List<FilePathStream>();
            FilePathStreams = new LockObject<List<FilePathStream>>(ref syncName, ref filePathStreams);
        }

        private Dictionary<int, VspProxyService> transportServices;
        private Dictionary<int, VspProxyService> dataServices;
        private Dictionary<int, VspProxyService> appServices;

        /// <summary>
        /// Освобождает ресурсы используемые объектом класса.
        /// </summary>
        /// <param name="disposing">Значение <see langword="true" />, чтобы освободить управляемые и неуправляемые ресурсы; 
        /// <see langword="false" />, чтобы освободить только неуправляемые ресурсы.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each proxy is unsubscribed before it is disposed, so a late reply or disconnect
                // no longer reaches this service's handlers. The dictionaries are cleared
                // afterwards, so a repeated Dispose finds nothing left to release.
                foreach (var item in transportServices)
                {
                    item.Value.ReceiveMessage -= OnProxyResponse;
                    item.Value.Disconnected -= OnProxyDisconnected;
                    item.Value.Dispose();
                }
                transportServices.Clear();

                foreach (var item in dataServices)
                {
                    item.Value.ReceiveMessage -= OnProxyResponse;
                    item.Value.Disconnected -= OnProxyDisconnected;
                    item.Value.Dispose();
                }
                dataServices.Clear();

                foreach (var item in appServices)
                {
                    item.Value.ReceiveMessage -= OnProxyResponse;
                    item.Value.Disconnected -= OnProxyDisconnected;
                    item.Value.Dispose();
                }
                appServices.Clear();

                // The list's write lock is held for the whole loop, and each stream is disposed
                // while holding its own write lock.
                using (var ticket = FilePathStreams.Write())
                {
                    foreach (var stream in ticket.Object)
                    {
                        using (LockTicket.Create(stream.Locker, LockTypeEnum.Write))
                        {
                            stream.Dispose();
                        }
                    }
                    ticket.Object.Clear();
                }

                // Only an SQL connection provider is closed here; any other store kind stays
                // assigned. A failing Close is ignored, and the finally block sets DataStore to
                // null either way.
                if (DataStore != null)
                {
                    if (DataStore is ConnectionProviderSql cpSql)
                    {
                        try
                        {
                            if (cpSql.Connection != null && cpSql.Connection.State != ConnectionState.Closed)
                            {
                                cpSql.Connection.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            DataStore = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes a data event to the client as a message from this node's AppService with
        /// recipient node 0. It does nothing after disposal, without an invoker or data store, or
        /// once cancelled.
        /// </summary>
        internal void OnDataEventChanged(object sender, DataEventArgs e, CancellationToken cancellationToken)
        {
            if (isDisposed || ResponseInvoker == null || cancellationToken.IsCancellationRequested || DataStore == null)
            {
                return;
            }

            //notify client
            var message = new VspGrpcResponse()
            {
                SenderType = VspMessageEndPointTypeEnum.AppService,
                SenderSystemNodeId = Program.ServiceCore.SystemNode.Id,
                RecipientType = VspMessageEndPointTypeEnum.Client,
                RecipientSystemNodeId = 0
            };
            message.SetData(new VspContentDataEventResponse()
            {
                DataEvent = e.Value,
                Error = ErrorEnum.Ok
            });

            // Under the task bag's write lock, pending tasks whose UserState is a DataEventInfo
            // are removed, so older queued data events are discarded before this one is handed on.
            using (var ticket = ResponseInvoker.TaskBag.Write(ref cancellationToken))
            {
                if(ticket.Object.Tasks.Where(c => c.UserState is DataEventInfo).ToArray().Length > 0)
                {
                    ticket.Object.Tasks.RemoveAll(c => c.UserState is DataEventInfo);
                }
            }
            ResponseToInvoker(message, cancellationToken, e.Value);
        }

        /// <summary>
        /// Forwards a proxy's reply unchanged to this service's invoker; it is ignored after
        /// disposal or cancellation.
        /// </summary>
        private void OnProxyResponse(object sender, VspServiceClientResponseEventArgs e)
        {
            if(isDisposed || ResponseInvoker == null || e.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            Program.Log.Write(ObvaTo.VspLogMessageType.Debug, "{0} Proxy Response\n", DateTime.Now.ToString(ConsoleDateTimeFormat));
            ResponseToInvoker(e.Message, e.CancellationToken);
        }

        /// <summary>
        /// Tells the client that a proxied service went away: the sender is the disconnected
        /// endpoint and the content is an empty VspContentServiceDisconnectedResponse.
        /// </summary>
        private void OnProxyDisconnected(object sender, VspProxyServiceDisconnectedEventArgs e)
        {
            if (isDisposed || ResponseInvoker == null || e.CancellationToken.IsCancellationRequested)
            {
                return;
            }

            Program.Log.Write(ObvaTo.VspLogMessageType.Debug, "{0} Proxy Disconnected\n", DateTime.Now.ToString(ConsoleDateTimeFormat));

            //notify client
            var message = new VspGrpcResponse()
            {
                RecipientType = VspMessageEndPointTypeEnum.Unknown,
                RecipientSystemNodeId = 0
            };
            message.SetSender(e.EndPoint);
            message.SetData(new VspContentServiceDisconnectedResponse());
            ResponseToInvoker(message, e.CancellationToken);
        }

        /// <summary>
        /// Records a wrong-password AuthorizeResult event and commits it before answering
        /// WrongLoginPassword, so each failed password check is stored in the account's event
        /// history.
        /// </summary>
        private VspContentResponse HandleAuthError(UnitOfWork session, DbUser dbUser, UserAccountEventContext userAccountEventContext)
        {
            UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.AuthorizeResult, UserAccountEventStatusCodeEnum.WrongPassword, userAccountEventContext);
            session.CommitChanges();

            Program.Log.Write(ObvaTo.VspLogMessageType.Debug, "Неверный логин или пароль.");

            return new VspContentResponse(ErrorEnum.WrongLoginPassword);
        }

        private VspContentResponse HandlePasswordValidationError(UnitOfWork session, DbUser dbUser, UserAccountEventContext userAccountEventContext, string errorMessage)
        {
            UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.PasswordValidation, UserAccountEventStatusCodeEnum.PasswordValidationError, userAccountEventContext, errorMessage);
            session.CommitChanges();

            return new VspContentResponse(ErrorEnum.AuthPasswordValidationError, errorMessage);
        }

        /// <summary>
        /// Signs a user in and, on success, may open the client's data store. Checks run in a fixed
        /// order: open database, user lookup, disabled account, failed-attempt lock, password
        /// expiry, password, then an optional success log. Unknown users may be created from an
        /// allowed domain. Returns before the data store step leave Authorization and DataStore
        /// unchanged, and any exception ends in AuthentificationError.
        /// </summary>
        internal VspContentResponse Authorize(VspContentAuthorizationRequest authorizationRequest, CancellationToken ct)
        {
            // Hosts come from the connection context when it is present and are null otherwise;
            // this context goes into every account event written below.
            var userAccountEventContext = new UserAccountEventContext()
            {
                User = authorizationRequest.User,
                ClientHost = ConnectionContext?.RemoteEndPoint?.ToString(),
                ServerHost = ConnectionContext?.LocalEndPoint?.ToString(),
                Logger = nameof(AppService)
            };

            try
            {
                UpdateActiveTime();

                // Without an open service database nothing is checked and NoDbConnection is
                // returned.
                if (!Program.ServiceCore.IsDatabaseOpened)
                {
                    Program.Log.Write(ObvaTo.VspLogMessageType.Debug, "Нет подключения к базе данных.");

                    return new VspContentResponse(ErrorEnum.NoDbConnection);
                }

                var res = VspGlobal.ServerConfiguration.DataSource;
                UserDef userDef;
                // A separate database, opened with the ThreadSafe layer type, is used only for the
                // account checks and is disposed before the data store step; it expects the schema
                // to exist already.
                using (var database = new VspDatabase(
                    VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(res), AutoCreateOption.SchemaAlreadyExists, true),
                    DataLayerTypeEnum.ThreadSafe,
                    CachedTableCollection.Default))
                {
                    using (var session = database.CreateUnitOfWork())
                    {
                        //find user in db
                        userDef =  AuthHelper.GetUserByFullName(session, authorizationRequest.User, out DbUser dbUser);

                        var dbUserGroups = session.Query<DbUserGroupItem>().Where(it => it.UserId == dbUser).Select(it => it.UserGroupId).ToArray();
                        // Settings combine the user's own values with those of its groups; they
                        // are null when no DbUser was found.
                        var accountSettings = dbUser != null ? AccountSettingsHelper.GetAccountSettings(dbUser, dbUserGroups) : null;

                        if (userDef != null)
                        {
                            // Domain users and administrators are exempt from the failed-attempt
                            // lock and the password expiry checks below.
                            var userDomain = !string.IsNullOrWhiteSpace(dbUser.Domain);
                            var userGroup = UserRightHelper.GetMaxGroupCode(dbUser);

                            //these actions need only if user has login/password
                            if (!userDef.Enabled)
                            {
                                // A locked account is re-enabled only when lockout is on,
                                // LoginLockDuration is positive and more hours than that have
                                // passed since the last lock. With a duration of 2 and 3.5 hours
                                // passed, 2 < 3.5 and the user is unlocked; with 1.5 hours passed
                                // the attempt falls through to UserDisabled.
                                if (accountSettings.LockAccountOnFailedLogin && accountSettings.LoginLockDuration > 0 &&
                                    UserAccountEventHelper.TryGetTimePassedFromLastUserLock(dbUser, out TimeSpan timePassed) && accountSettings.LoginLockDuration < timePassed.TotalHours)
                                {
                                    dbUser.Enabled = true;
                                    UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.UserState, UserAccountEventStatusCodeEnum.UnlockedDueToLoginLockTimeoutExpiry, userAccountEventContext);
                                    session.CommitChanges();
                                    Program.Log.Write(ObvaTo.VspLogMessageType.Information, "Кол-во неудачных попыток входа пользователя " + userDef.FullName +
                                        " превысило лимит, но тайм-аут блокировки уже истек. Пользователь разблокирован");
                                    return new VspContentResponse(ErrorEnum.Ok);
                                }

                                // A disabled user gets a UserDisabled event, committed before the
                                // reply.
                                UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.AuthorizeResult, UserAccountEventStatusCodeEnum.UserDisabled, userAccountEventContext);
                                session.CommitChanges();

                                Program.Log.Write(ObvaTo.VspLogMessageType.Information,
                                    "Попытка входа заблокированного пользователя - " + userDef.FullName + ".");
                                return new VspContentResponse(ErrorEnum.UserDisabled);
                            }

                            // When the failed-attempt check against LoginAttemptsLimit fails, the
                            // account is disabled and the event stored in one commit. This runs
                            // before the password is validated, so the current attempt's password
                            // plays no part in it.
                            if (!userDomain && userGroup != UserGroupEnum.Administrator && accountSettings != null && accountSettings.LockAccountOnFailedLogin &&
                                !UserAccountEventHelper.FailedLoginAttemptsCheck(session, dbUser, accountSettings.LoginAttemptsLimit))
                            {
                                dbUser.Enabled = false;
                                UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.UserState, UserAccountEventStatusCodeEnum.LockedDueToLoginAttemptsLimitExceeded, userAccountEventContext);
                                session.CommitChanges();
                                Program.Log.Write(ObvaTo.VspLogMessageType.Information, "Кол-во неудачных попыток входа пользователя " + userDef.FullName +
                                    " превысило лимит. Пользователь заблокирован");
                                return new VspContentResponse(ErrorEnum.UserDisabled);
                            }

                            // When TimeToChangePasswordCheck fails, the current password must
                            // still match. Then either the new password is stored, or the client
                            // gets PasswordExpired together with the rules the new password must
                            // meet.
                            if (!userDomain && userGroup != UserGroupEnum.Administrator && accountSettings != null && accountSettings.EnablePasswordExpire &&
                                !UserAccountEventHelper.TimeToChangePasswordCheck(session, dbUser, accountSettings.PasswordExpireDays, accountSettings.ForcePasswordChange))
                            {
                                if (!AuthHelper.ValidateUser(userDef, authorizationRequest.Password))
                                {
                                    return HandleAuthError(session, dbUser, userAccountEventContext);
                                }

                                if (authorizationRequest.ChangePassword)
                                {
                                    // The previous and new values are stored in the PasswordChange
                                    // event as an OldNewState pair.
                                    var oldPasswordHash = dbUser.Password;
                                    dbUser.Password = authorizationRequest.NewPassword;

                                    UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.PasswordChange, UserAccountEventStatusCodeEnum.PasswordChangedWithNotification, userAccountEventContext, new OldNewState<string>(oldPasswordHash, dbUser.Password));
                                    session.CommitChanges();

                                    Program.Log.Write(ObvaTo.VspLogMessageType.Information,
                                        "Пароля пользователя " + userDef.FullName + " изменен");
                                    return new VspContentResponse(ErrorEnum.PasswordChanged);
                                }
                                else
                                {
                                    Program.Log.Write(ObvaTo.VspLogMessageType.Information,
                                        "Срок действия пароля пользователя " + userDef.FullName + " истек");

                                    // At most PasswordRepeatLimit earlier passwords are read and
                                    // sent with the settings inside the PasswordExpired response.
                                    string[] userOldPasswords = UserAccountEventHelper.GetUserPasswords(session, dbUser, accountSettings.PasswordRepeatLimit);

                                    var accValidSettings = new AccountValidationSettings(accountSettings, userOldPasswords);

                                    return new VspContentResponse(ErrorEnum.PasswordExpired, accValidSettings);
                                }
                            }

                            //check password
                            if (!AuthHelper.ValidateUser(userDef, authorizationRequest.Password))
                            {
                                return HandleAuthError(session, dbUser, userAccountEventContext);
                            }

                            //log successful login
                            if (authorizationRequest.LogSuccessfulLogin)
                            {
                                UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.AuthorizeResult, UserAccountEventStatusCodeEnum.Success, userAccountEventContext);
                                session.CommitChanges();
                            }
                        }
                        else
                        {
                            //try create domain user
                            if (authorizationRequest.User.Contains("\\"))
                            {
                                var ui = UserNameInfo.ParseUserFullName(authorizationRequest.User);
                                if (!ui.Domain.IsNullOrWhiteSpace() && !ui.Name.IsNullOrWhiteSpace())
                                {
                                    if (Program.ServiceCore.DomainSystemProperties?.CreateUserProperties?.Enabled ?? false)
                                    {
                                        var domains = Program.ServiceCore.DomainSystemProperties.CreateUserProperties.Domains.Split(';');
                                        if (domains != null && domains.Any(c => c.CompareIC(ui.Domain) == 0))
                                        {
                                            if (AuthHelper.ValidateDomainUser(ui.Domain, ui.Name, authorizationRequest.Password.CryptStringToStringUTF8(true), true))
                                            {
                                                // create user
                                                try
                                                {
                                                    // New domain users join the Guest group when it
                                                    // exists and otherwise get no group; Limited access
                                                    // also sets LimitEquips and LimitMeasureSchemes. The
                                                    // user and both events are saved in one commit, and
                                                    // any failure answers AuthCreateDomainUser.
                                                    var dbUserGroup = session.Query<DbUserGroup>().FirstOrDefault(it => it.Code == (byte)UserGroupEnum.Guest);
                                                    var dbUser2 = new DbUser(session) { Enabled = true, Domain = ui.Domain, Name = ui.Name };
                                                    if (dbUserGroup != null)
                                                    {
                                                        var dbUserGroupItem = new DbUserGroupItem(session) { UserGroupId = dbUserGroup, UserId = dbUser2 };
                                                    }
                                                    if (Program.ServiceCore.DomainSystemProperties.CreateUserProperties.UserAccess == CreateUserAccessEnum.Limited)
                                                    {
                                                        var upa = UserPropertiesAccess.FromDb(session, dbUser2);
                                                        upa.LimitEquips = upa.LimitMeasureSchemes = true;
                                                        upa.Save(session);
                                                    }

                                                    UserAccountEventHelper.CreateEvent(session, dbUser2, UserAccountEventCodeEnum.CreateDomainUser, UserAccountEventStatusCodeEnum.DomainUserCreated, userAccountEventContext);
                                                    UserAccountEventHelper.CreateEvent(session, dbUser2, UserAccountEventCodeEnum.AuthorizeResult, UserAccountEventStatusCodeEnum.Success, userAccountEventContext);
                                                    session.CommitChanges();

                                                    // From here on userDef describes the new user, so
                                                    // the flow continues to the data store step like a
                                                    // normal sign-in.
                                                    userDef = UserDef.FromDb(dbUser2);
                                                } 
                                                catch (Exception ex)
                                                {
                                                    Program.Log.Write(ObvaTo.VspLogMessageType.Error, "Не удалось создать пользователя - " + authorizationRequest.User + ".", ex);

                                                    return new VspContentResponse(ErrorEnum.AuthCreateDomainUser);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Reached when the name has no domain part, domain creation is off,
                            // the domain is not listed or the domain password check fails.
                            if (userDef == null)
                            {
                                Program.Log.Write(ObvaTo.VspLogMessageType.Debug, "Неверный логин или пароль.");

                                return new VspContentResponse(ErrorEnum.WrongLoginPassword);
                            }
                        }
                    }
                }

                // init data store, use db connection from client or from DataSource property
                string dataSourceConnectionString = null;
                IDataStore dataStore = null;
                DataStoreService dataStoreService = null;
                // DataStore and DataStoreService change only when the request names a data source;
                // an empty value keeps whatever an earlier sign-in opened.
                if (!authorizationRequest.DataSource.IsNullOrWhiteSpace())
                {
                    try
                    {
                        // This exact token selects the server's own configured data source instead
                        // of a connection string given by the client.
                        if (authorizationRequest.DataSource == "{VSpDb:spdef}")
                        {
                            dataSourceConnectionString = VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, false);
                        }
                        else
                        {
                            dataSourceConnectionString = authorizationRequest.DataSource;
                        }
                        // Client stores use AutoCreateOptionDefault. Any failure while opening
                        // them answers NoDbConnection and leaves the current DataStore in place,
                        // because the assignment comes after the try block.
                        dataStore = VspDataHelper.GetConnectionProvider(dataSourceConnectionString, AutoCreateOptionDefault, true);
                        dataStoreService = new DataStoreService(dataStore);
                    }
                    catch (Exception xEx)
                    {
                        Program.Log.Write(ObvaTo.VspLogMessageType.Debug, "Нет подключения к базе данных.", xEx);

                        return new VspContentResponse(ErrorEnum.NoDbConnection);
                    }

                    DataStore = dataStore;
                    DataStoreService = dataStoreService;
                }

                // The hash is taken from the connection string lowercased with Russian culture
                // rules, so strings that differ only in letter case give the same hash; it is null
                // when no data source was requested.
                var authorizationResponse = new VspContentAuthorizationResponse()
                {
                    Error = ErrorEnum.Ok,
                    UserId = userDef.Id,
                    SystemNodeId = VspGlobal.ServerConfiguration.SystemNode.Id,
                    DbConnectionStringHash = dataSourceConnectionString == null ? null : CryptHelper.GetHashFromString(dataSourceConnectionString.ToLower(VspGlobal.CultureRu)),
                    ProductVersion = VspGlobal.ProductVersion,
                    InstanceId = VspGlobal.RegistrySettings.InstanceId
                };

                // pass update store properties (for non-administrators only)
                if (authorizationRequest.OsUser != null && !authorizationRequest.OsUser.IsAdmin)
                {
                    var updateProperties = Program.ServiceCore.DomainSystemProperties?.UpdateProperties;
                    if (updateProperties != null && !updateProperties.Domain.IsNullOrWhiteSpace() && !updateProperties.User.IsNullOrWhiteSpace() &&
                        !authorizationRequest.OsUser.CurrentDomain.IsNullOrWhiteSpace())
                    {
                        authorizationResponse.DomainUpdateProperties = updateProperties;
                    }
                }

                authorizationResponse.DataEvent = Program.ServiceCore.DataEvent;

                // Assigned last, so Authorization is set only when every step above succeeded.
                Authorization = authorizationResponse;
                return authorizationResponse;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the account database, is logged and ends in
                // the AuthentificationError below.
                Program.Log.Write(ObvaTo.VspLogMessageType.Debug, "Ошибка авторизации.", ex, true);
            }
            return new VspContentResponse(ErrorEnum.AuthentificationError);
        }

        /// <summary>
        /// Returns a connected proxy for a node and endpoint type, or null for an unknown node, an
        /// unsupported type, or this node's own AppService. The local node is reached through the
        /// loopback address and the ports from its own network configuration; other nodes through
        /// their internal address and stored ports.
        /// </summary>
        private VspProxyService GetProxyService(VspMessageEndPointTypeEnum endPointType, int endPointSystemNodeId, CancellationToken cancellationToken)
        {
            var systemNode = Program.ServiceCore.GetSystemNode(endPointSystemNodeId);
            if (systemNode == null)
            {
                return null;
            }

            Dictionary<int, VspProxyService> proxyServices;
            var address = VspGlobal.ServerConfiguration.SystemNode.Id == systemNode.Id ? "127.0.0.1" : systemNode.InternalAddress;
            int port;
            switch (endPointType)
            {
                case VspMessageEndPointTypeEnum.TransportService:
                    port = VspGlobal.ServerConfiguration.SystemNode.Id == systemNode.Id ? VspGlobal.ServerConfiguration.Network.TransportServicePort : systemNode.TransportServicePort;
                    proxyServices = transportServices;
                    break;
                case VspMessageEndPointTypeEnum.DataService:
                    port = VspGlobal.ServerConfiguration.SystemNode.Id == systemNode.Id ? VspGlobal.ServerConfiguration.Network.DataServicePort : systemNode.DataServicePort;
                    proxyServices = dataServices;
                    break;
                case VspMessageEndPointTypeEnum.AppService:
                    if (VspGlobal.ServerConfiguration.SystemNode.Id == systemNode.Id)
                    {
                        return null;
                    }
                    port = systemNode.ApplicationServicePort;
                    proxyServices = appServices;
                    break;
                default:
                    return null;
            }

            // A proxy is created and subscribed only once per node id and type. A cached proxy
            // that is no longer open is reconnected through Connect on its next use.
            if (!proxyServices.TryGetValue(endPointSystemNodeId, out var proxyService))
            {
                proxyService = new VspProxyService(new VspMessageEndPoint(endPointType, endPointSystemNodeId));
                proxyServices.Add(endPointSystemNodeId, proxyService);
                proxyService.ReceiveMessage += OnProxyResponse;
                proxyService.Disconnected += OnProxyDisconnected;
            }
            if (!proxyService.IsOpened)
            {
                proxyService.Connect(address, port, 60, cancellationToken);
            }
            return proxyService;
        }

        #region Requests
        /// <summary>
        /// Decides whether a request is answered here or forwarded. Only messages for AppService or
        /// Unknown can be handled locally; transport and data service messages are always proxied.
        /// </summary>
        public override VspGrpcResponse Request(VspGrpcRequest message, CancellationToken cancellationToken)
        {
            UpdateActiveTime();

            //определяем, нужно будет обработать самомим запрос, или нужно только проксировать
            bool making = false;
            VspContent content = null;
            if (message.RecipientType == VspMessageEndPointTypeEnum.AppService || message.RecipientType == VspMessageEndPointTypeEnum.Unknown)
            {
                // A missing content ident, unreadable content, or content that is not a
                // VspContentRequest is rejected before routing.
                if (message.DataIdent.IsEmpty || StringHelper.IsNullOrEmpty(message.DataIdent.ToStringUtf8()))
                {
                    return message.MakeErrorResponse("No content ident id.", VspMessageEndPointTypeEnum.AppService, Program.ServiceCore.SystemNode.Id);
                }
                content = message.GetData();
                if (!message.TryGetData(false, out content))
                {
                    return message.MakeErrorResponse("No content data.", VspMessageEndPointTypeEnum.AppService, Program.ServiceCore.SystemNode.Id);
                }
                if (!VspCommonHelper.IsAssignableTo(content, typeof(VspContentRequest)))
                {
                    return message.MakeErrorResponse("Unknown ident id.", VspMessageEndPointTypeEnum.AppService, Program.ServiceCore.SystemNode.Id);
                }
                // A request is handled locally when its ident is in AsLocalRequests.Requests, when
                // no node is given (id 0), or when the node is this one or its internal address is
                // one of this machine's. For example, a request for node 7 whose InternalAddress
                // equals a local address is handled here without a proxy.
                if (AsLocalRequests.Requests.Contains((content as VspContentRequest).Ident.Id))
                {
                    making = true;
                }
                else if (message.RecipientSystemNodeId == 0)
                {
                    making = true;
                }
                else
                {
                    var localAddresses = VspNetworkHelper.GetLocalAddressList(false).Select(it => it.ToString()).ToList();
                    // An unknown node id leaves making false; GetProxyService then returns null
                    // and the caller gets an error response.
                    var systemNode = Program.ServiceCore.GetSystemNode(message.RecipientSystemNodeId);
                    if (systemNode != null)
                    {
                        making = VspGlobal.ServerConfiguration.SystemNode.Id == systemNode.Id || localAddresses.Contains(systemNode.InternalAddress);
                    }
                }
            }
            if (making)
            {
                return OnRequest(message, content, cancellationToken);
            }

            var endPointSystemNodeId = message.RecipientSystemNodeId;
            var proxyService = GetProxyService(message.RecipientType, endPointSystemNodeId, cancellationToken);
            
            if(proxyService == null || !proxyService.IsOpened)
            {
                // Endpoint-specific error text is used when ServiceHelper has one; otherwise the
                // generic no-connection message is sent.
                var error = ServiceHelper.GetErrorByEndPoint(message.RecipientType);
                if (error != ErrorEnum.Empty)
                {
                    return message.MakeErrorResponse(error.GetDescription(), VspMessageEndPointTypeEnum.AppService, Program.ServiceCore.SystemNode.Id);
                }
                return message.MakeErrorResponse("Нет подключения до получателя.", VspMessageEndPointTypeEnum.AppService, Program.ServiceCore.SystemNode.Id);
            }

            try
            {
                Program.Log.Write(ObvaTo.VspLogMessageType.Debug, $"Проксируем запрос в SystemNode={message.RecipientSystemNodeId}");
                // Any exception while forwarding becomes an error response instead of reaching the
                // caller.
                return proxyService.Request(message, cancellationToken);
            }
            catch
            {
                return message.MakeErrorResponse("При выполнении запроса (проксировании) произошла непредвиденная ошибка.", VspMessageEndPointTypeEnum.AppService, Program.ServiceCore.SystemNode.Id);
            }
        }

        /// <summary>
        /// Answers a request addressed to this service: the data store calls go to the store opened at
        /// sign-in, the other requests to the main task.
        /// </summary>
        private VspGrpcResponse OnRequest(VspGrpcRequest message, VspContent content, CancellationToken cancellationToken)
        {
            VspContentResponse response;
            try
            {
                // DataStoreRequest returns null for anything that is not a data store call; such
                // requests go to the main task with a fresh request id.
                response = DataStoreRequest(content);
                if (response == null)
                {
                    // AllowCallback is copied from the message. If ContentResponse is still null
                    // after ProcessRequest, the client gets BadClientRequest.
                    var clientContent = new AsClientContent(this, Program.ServiceCore.MainTask.GetNextContentRequsetId(cancellationToken), content as VspContentRequest) { AllowCallback = message.AllowCallback };
                    Program.ServiceCore.MainTask.ProcessRequest(clientContent, cancellationToken);
                    response = clientContent.ContentResponse ?? new VspContentResponse(ErrorEnum.BadClientRequest);
                }
            }
            catch (Exception ex)
            {
                Program.Log.Write(ObvaTo.VspLogMessageType.Debug, "Ошибка выполнения запроса.", ex, true);
                return message.MakeErrorResponse(ex.Message, VspMessageEndPointTypeEnum.AppService, Program.ServiceCore.SystemNode.Id);
            }

            // The reply swaps roles and goes back to the sender type and node of the request.
            var responseMessage = new VspGrpcResponse { SenderType = VspMessageEndPointTypeEnum.AppService, SenderSystemNodeId = Program.ServiceCore.SystemNode.Id, RecipientType = message.SenderType, RecipientSystemNodeId = message.SenderSystemNodeId };
            responseMessage.SetData(response);
            return responseMessage;
        }

        /// <summary>
        /// Runs a data store call against DataStore. It returns null for any other content and
        /// Unauthorized when no store was opened at sign-in; store exceptions pass up to OnRequest.
        /// </summary>
        private VspContentResponse DataStoreRequest(VspContent content)
        {
            if (!(content is AsDbAllowShrinkDatabaseRequest || content is AsDbAutoCreateOptionRequest || content is AsDbDoRequest || content is AsDbGetStorageTablesListRequest
                || content is AsDbGetStorageTablesRequest || content is AsDbModifyDataRequest || content is AsDbSelectDataRequest || content is AsDbShrinkDatabaseRequest
                || content is AsDbUpdateSchemaRequest || content is AsDbWarpSelectDataRequest))
                return null;
            if (DataStore == null)
                return new VspContentResponse(ErrorEnum.Unauthorized);

            // The first matching case wins. The default branch is reached only by
            // AsDbShrinkDatabaseRequest, the one type the filter above leaves for it.
            switch (content)
            {
                // The selection result is packed into bytes by XpoDataSerializer.Warp for the
                // response.
                case AsDbWarpSelectDataRequest r: return new AsDbWarpSelectDataResponse { Error = ErrorEnum.Ok, Result = new ArraySegment<byte>(XpoDataSerializer.Warp(DataStore.SelectData(r.Selects))) };
                case AsDbSelectDataRequest r: return new AsDbSelectDataResponse { Error = ErrorEnum.Ok, Result = DataStore.SelectData(r.Selects) };
                case AsDbModifyDataRequest r: return new AsDbModifyDataResponse { Error = ErrorEnum.Ok, ModificationResult = DataStore.ModifyData(r.DmlStatements) };
                case AsDbUpdateSchemaRequest r: return new AsDbUpdateSchemaResponse { Error = ErrorEnum.Ok, Result = DataStore.UpdateSchema(r.DontCreateIfFirstTableNotExist, r.Tables) };
                case AsDbAutoCreateOptionRequest: return new AsDbAutoCreateOptionResponse { Error = ErrorEnum.Ok, AutoCreateOption = DataStore.AutoCreateOption };
                // Do and the schema calls cast DataStore to the XPO interfaces; a store without
                // them throws InvalidCastException, which OnRequest turns into an error message.
                case AsDbDoRequest r: return new AsDbDoResponse { Error = ErrorEnum.Ok, Result = ((ICommandChannel)DataStore).Do(r.Command, r.Args) };
                case AsDbGetStorageTablesRequest r: return new AsDbGetStorageTablesResponse { Error = ErrorEnum.Ok, Result = ((IDataStoreSchemaExplorer)DataStore).GetStorageTables(r.Tables) };
                case AsDbGetStorageTablesListRequest r: return new AsDbGetStorageTablesListResponse { Error = ErrorEnum.Ok, Result = ((IDataStoreSchemaExplorer)DataStore).GetStorageTablesList(r.IncludeViews) };
                // Both shrink calls answer false when the store does not implement
                // IShrinkDBSupport.
                case AsDbAllowShrinkDatabaseRequest: return new AsDbAllowShrinkDatabaseResponse { Error = ErrorEnum.Ok, Result = DataStore is IShrinkDBSupport s1 && s1.AllowShrinkDatabase() };
                default: return new AsDbShrinkDatabaseResponse { Error = ErrorEnum.Ok, Result = DataStore is IShrinkDBSupport s2 && s2.ShrinkDatabase() };
            }
        }

        /// <summary>
        /// Shared by all instances and read when a client data store is opened; the account
        /// database in Authorize always uses SchemaAlreadyExists.
        /// </summary>
        internal static AutoCreateOption AutoCreateOptionDefault = AutoCreateOption.SchemaAlreadyExists;
        #endregion
    }
}
