/*
 * Loads one system node's settings into a JSON object for editing and writes an edited model back
 * to the database through XPO. Edit opens a unit of work on a thread-pool thread and reads the
 * node with its SIP accounts, LoRa servers, modem pools and modems, COM ports, modem-switching
 * properties, redirect endpoints and keep-alive timeouts. Save reconciles each collection the user
 * has the right to change: rows whose Id is missing from the model are deleted, rows with a
 * matching Id are updated, and model items with a null Id become new rows. CreateModem,
 * UpdateModem and DeleteModem are the modem steps shared by pooled and unpooled modems. Save
 * commits three times, so that redirect properties are resolved only after the endpoints they
 * refer to are stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Helpers;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.JsonConverters;
using ObvaTo.Services.WebService.Models.SystemNode;
using SystemNodeModel = ObvaTo.Services.WebService.Models.SystemNode.SystemNode;

namespace ObvaTo.Services.WebService.Infrastructure.SystemNode
{
    /// <summary>
    /// Serves the edit and save operations for a system node; VspClient, which supplies units of
    /// work and user rights, is used here as the base class exposes it.
    /// </summary>
    class SystemNodeService : BaseService
    {
        /// <summary>
        /// Группы пакетов «живости».
        /// </summary>
        private ConnectionKeepAliveGroupEnum[] KeepAliveGroups = new[]
        {
            ConnectionKeepAliveGroupEnum.AsduDefault,
            ConnectionKeepAliveGroupEnum.AnalogData,
            ConnectionKeepAliveGroupEnum.DiscreteData,
            ConnectionKeepAliveGroupEnum.ArchMinutesData,
            ConnectionKeepAliveGroupEnum.ArchHoursData,
            ConnectionKeepAliveGroupEnum.ArchDaysData,
            ConnectionKeepAliveGroupEnum.ArchMonthsData,
            ConnectionKeepAliveGroupEnum.FilesData,
            ConnectionKeepAliveGroupEnum.TransportSession
        };

        /// <summary>
        /// Adds no state of its own; the client and status info go to BaseService.
        /// </summary>
        public SystemNodeService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        /// <summary>
        /// Returns the editing payload for node id. The id must match an existing node: otherwise
        /// systemNode is null, the first member access throws inside Task.Run, and the await passes
        /// the exception to the caller. cancelToken reaches only PortHelper.GetPorts, not Task.Run
        /// or the queries.
        /// </summary>
        public async Task<JObject> Edit(int id, CancellationToken cancelToken)
        {
            JObject result = new JObject();

            // The XPO work is synchronous, so it runs on a pool thread; the session is created and
            // disposed inside the lambda and never leaves that thread.
            await Task.Run(() =>
            {
                using UnitOfWork session = VspClient.CreateUnitOfWork(true);

                // Объект СУД.
                DbSystemNode systemNode = session
                    .Query<DbSystemNode>()
                    .FirstOrDefault(r => r.Id == id);

                // Получить имя последовательного порта.
                PortHelper helper = new PortHelper(VspClient);
                // Filled only by the SelectedPort handler below; it is read at the serialPort key.
                Port port = null;
                // The handler is attached before GetPorts runs, so a SelectedPort event raised
                // during that call is caught.
                helper.SelectedPort += (o, e) => port = e.Port;
                // The returned list feeds serialPorts, where only Com-type entries are kept.
                var comPorts = helper.GetPorts(systemNode.Id, true, cancelToken);

                // Для модемов получить настройки модема.
                System.Func<DbModem, JObject> getModem = dbModem =>
                {
                    //Список скоростей
                    List<ComPortSpeedEnum> speeds = SerialPortHelper.UnpackSpeedsFromString(dbModem.ComSpeeds);

                    // comPort is the number that GetSerialPortNumber takes from the stored port
                    // name; CreateModem and UpdateModem turn it back with GetSerialPortName.
                    JObject jModem = new JObject
                    {
                        ["id"] = dbModem.Id,
                        ["name"] = dbModem.Name,
                        ["comPort"] = SerialPortHelper.GetSerialPortNumber(dbModem.ComPortName),
                        ["isDisabled"] = dbModem.IsDisabled
                    };
                    // A modem whose stored speed string unpacks to no speeds gets no comSpeeds
                    // key.
                    if (speeds.Count > 0)
                        jModem["comSpeeds"] = JArray.FromObject(speeds);
                    if (!dbModem.ModemInitString.IsNullOrEmpty())
                        jModem["modemInitString"] = dbModem.ModemInitString;
                    if (dbModem.CBSTSpeed.HasValue)
                        jModem["CBSTSpeed"] = dbModem.CBSTSpeed.Value;
                    return jModem;
                };

                // Assigns the captured outer variable, so this object is the one Edit returns
                // after the await.
                result = new JObject();

                result["id"] = systemNode.Id;
                result["name"] = systemNode.Name;
                result["internalAddress"] = systemNode.InternalAddress;
                result["applicationServicePort"] = systemNode.ApplicationServicePort;
                result["dataServicePort"] = systemNode.DataServicePort;
                result["transportServicePort"] = systemNode.TransportServicePort;
                result["extensionServicePort"] = systemNode.ExtensionServicePort;

                #region Прочее

                // A boolean the client can use to tell whether the extension service component is
                // on this node.
                result["extensionServiceInstalled"] = systemNode.HasComponents(SetupComponent.ExtensionService);

                #endregion

                #region Телефонные аккаунты

                // ToArray runs the database query first, so the JObject building and the
                // CryptHelper calls run in memory on loaded rows. A blank stored password is sent
                // as null; any other is passed through CryptStringToStringUTF8 with the flag true.
                result["sipAccounts"] = JArray.FromObject(session
                    .Query<DbSipAccount>()
                    .Where(r => r.SystemNodeId == systemNode)
                    .ToArray()
                    .Select(r => new JObject
                    {
                        ["id"] = r.Id,
                        ["name"] = r.Name,
                        ["registrarServer"] = r.RegistrarServer,
                        ["proxyServer"] = r.ProxyServer,
                        ["stunServer"] = r.StunServer,
                        ["domain"] = r.Domain,
                        ["userName"] = r.UserName,
                        ["authenticationName"] = r.AuthenticationName,
                        ["password"] = r.Password.IsNullOrWhiteSpace()
                            ? null
                            : CryptHelper.CryptStringToStringUTF8(r.Password, true),
                        ["countThread"] = r.CountThread,
                        ["protocol"] = r.Protocol,
                        ["expires"] = r.Expires
                    }));

                #endregion

                #region LoRa-сервера

                // The stored integer Type is cast to LoRaTypeEnum and sent as its camel-cased
                // name; Save writes (int)Operator back into Type. Token and password follow the
                // SIP password rule.
                result["loraServers"] = JArray.FromObject(session
                    .Query<DbLoRaServer>()
                    .Where(r => r.SystemNodeId == systemNode)
                    .ToArray()
                    .Select(r => new JObject
                    {
                        ["id"] = r.Id,
                        ["operator"] = ((LoRaTypeEnum)r.Type).ToString().ToCamelCase(),
                        ["name"] = r.Name,
                        ["networkAddress"] = r.NetworkAddress,
                        ["userName"] = r.UserName,
                        ["password"] = r.Password.IsNullOrWhiteSpace()
                            ? null
                            : CryptHelper.CryptStringToStringUTF8(r.Password, true),
                        ["token"] = r.Token.IsNullOrWhiteSpace()
                            ? null
                            : CryptHelper.CryptStringToStringUTF8(r.Token, true)
                    }));

                #endregion


                #region Модемы

                // Each pool runs its own query for the modems whose ModemPoolId is that pool, so
                // pooled modems appear only nested under their pool.
                result["pools"] = JArray.FromObject(session
                    .Query<DbModemPool>()
                    .Where(r => r.SystemNodeId == systemNode)
                    .ToArray()
                    .Select(r =>
                    {
                        // Holds the pool's id, name and its modems built by getModem.
                        JObject jPool = new JObject();

                        jPool["id"] = r.Id;
                        jPool["name"] = r.Name;
                        jPool["modems"] = JArray.FromObject(session
                            .Query<DbModem>()
                            .Where(c => c.ModemPoolId == r)
                            .ToArray()
                            .Select(modem => getModem(modem)));
                        return jPool;
                    })
                );

                // Only modems of this node with no pool, so no modem is listed both here and
                // inside a pool.
                result["modems"] = JArray.FromObject(session
                    .Query<DbModem>()
                    .Where(r => r.SystemNodeId == systemNode && r.ModemPoolId == null)
                    .ToArray()
                    .Select(modem => getModem(modem)));

                // Lookup list of COM speeds for the client to choose from, not tied to any modem.
                result["comPortSpeeds"] = JArray.FromObject(SerialPortHelper.ComPortSpeeds);

                // Lookup list of CBST speeds, serialized through ExtendedEnumJsonConverter.
                result["gsmModemCBSTSpeeds"] =
                    Utils.GetEnumArray<GsmModemCBSTSpeedEnum>(new ExtendedEnumJsonConverter<GsmModemCBSTSpeedEnum>());

                #endregion


                #region Порт

                // port holds whatever the SelectedPort handler last stored during GetPorts.
                result["serialPort"] = port.Number;
                // Each port is sent as name and number; ports of other types are left out.
                result["serialPorts"] = JArray.FromObject(comPorts
                    .Where(r => r.Type == PortType.Com)
                    .Select(r => new JObject
                    {
                        ["name"] = r.Name,
                        ["number"] = r.Number
                    }));

                //Изменение переключения между модемами в пуле на NO CARRIER CSD
                string switchingStr = (from p in session.Query<DbSystemNodeProperty>()
                    where p.SystemNodeId == systemNode
                          && p.Name == "Modem.NextModemOnNoCarrierCsd"
                    select p.Value).FirstOrDefault();
                // A missing row, a null value or text other than true/false leaves bool_val false;
                // bool.TryParse ignores case, so the lower-case value Save writes reads back
                // correctly.
                bool.TryParse(switchingStr, out bool bool_val);

                string limitTransitionsStr =
                    (from p in session.Query<DbSystemNodeProperty>()
                        where p.SystemNodeId == systemNode
                              && p.Name == "Modem.countNextModemOnNoCarrierCsd"
                        select p.Value).FirstOrDefault();
                // A missing or unparsable count gives 0.
                int.TryParse(limitTransitionsStr, out int integer_val);

                // True only for a positive count: a stored "3" yields limitTransitions 3 and
                // countNextModemOnNoCarrierCsd true, while "0", "-1" or no row yields false.
                bool countNextModemOnNoCarrierCsdIsValid = integer_val > 0;
                // Save reads back nextModemOnNoCarrierCsd and limitTransitions; it does not read
                // countNextModemOnNoCarrierCsd, which is derived here from the count.
                result["nextModemOnNoCarrierCsd"] = bool_val;
                result["countNextModemOnNoCarrierCsd"] = countNextModemOnNoCarrierCsdIsValid;
                result["limitTransitions"] = integer_val;

                #endregion

                #region Переадресация

                // The whole redirect block, endPoints included, is sent only when the registry's
                // internal flags contain AllowRedirectEndpoints; otherwise these keys are absent.
                if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints"))
                {
                    // The two redirect properties are read into props and added only when
                    // non-null.
                    SystemNodePropertiesRedirect props = SystemNodePropertiesRedirect.FromDb(session, systemNode);
                    // Edit sends endpoint ids here, while Save receives RedirectKnown and
                    // RedirectUnknown as names and looks the ids up itself.
                    if (props.RedirectEndpointIdKnown != null)
                        result["redirectEndPointIdKnown"] = props.RedirectEndpointIdKnown;
                    if (props.RedirectEndpointIdUnknown != null)
                        result["redirectEndPointIdUnknown"] = props.RedirectEndpointIdUnknown;
                    // Every endpoint of the node is listed whether or not a redirect property
                    // points at it.
                    result["endPoints"] = JArray.FromObject(
                        session
                            .Query<DbRedirectEndpoint>()
                            .Where(c => c.SystemNodeId == systemNode)
                            .ToArray()
                            .Select(r => new JObject
                            {
                                ["id"] = r.Id,
                                ["name"] = r.Name,
                                ["host"] = r.Host,
                                ["port"] = r.Port
                            }));
                }

                #endregion

            
                #region Таймауты пакетов «живости»

                // Timeouts are sent only for a node with the Server component and a user with
                // SystemNodeConfig; Save applies the same pair of checks before writing them.
                if (systemNode.HasComponents(SetupComponent.Server) &&
                    VspClient.UserRights.Allow(UserRightEnum.SystemNodeConfig))
                {
                    // Loads the node's keep-alive properties; GetKeepAliveTime supplies one value
                    // per group.
                    SystemNodePropertiesKeepAlive props = SystemNodePropertiesKeepAlive.FromDb(session, systemNode);
                    JObject jGroups = new JObject();
                    foreach (ConnectionKeepAliveGroupEnum g in KeepAliveGroups)
                        jGroups[g.ToString().ToCamelCase()] = props.GetKeepAliveTime(g);
                    result["groups"] = jGroups;
                }

                #endregion
            });

            // Runs only after the lambda finishes, so result holds the JObject built inside it.
            return result;
        }

        /// <summary>
        /// Writes the model into the node with the given Id, which must exist as in Edit. The
        /// node's name, address and ports are written always; every other section is written only
        /// when the user holds that section's right and is otherwise left untouched.
        /// </summary>
        public async Task Save(SystemNodeModel systemNode)
        {
            await Task.Run(() =>
            {
                using UnitOfWork session = VspClient.CreateUnitOfWork(true);

                // Запись настроек для выбранного системного конфига.
                DbSystemNode dbSystemNode = session
                    .Query<DbSystemNode>()
                    .FirstOrDefault(r => r.Id == systemNode.Id);
                // Written without any right check, before the gated sections below.
                dbSystemNode.Name = systemNode.Name;
                dbSystemNode.InternalAddress = systemNode.InternalAddress;
                dbSystemNode.ApplicationServicePort = systemNode.ApplicationServicePort;
                dbSystemNode.DataServicePort = systemNode.DataServicePort;
                dbSystemNode.TransportServicePort = systemNode.TransportServicePort;
                dbSystemNode.ExtensionServicePort = systemNode.ExtensionServicePort;

                #region Таймауты пакетов «живости»

                // Saving timeouts requires SystemNodeConfig and the data service component, as
                // Edit requires them to send the timeouts.
                if (VspClient.UserRights.Allow(UserRightEnum.SystemNodeConfig) &&
                    dbSystemNode.HasComponents(SetupComponent.Server))
                {
                    // Loaded within the same unit of work, so the changes are committed by the
                    // first CommitChanges.
                    var props = SystemNodePropertiesKeepAlive.FromDb(session, dbSystemNode);
                    if (props != null)
                    {
                        // Clearing first means a group left out of the model loses its stored
                        // timeout instead of keeping the old one.
                        props.TimeOutsByGroup.Clear();
                        foreach (var group in systemNode.Groups)
                            props.TimeOutsByGroup[group.Group] = (uint)group.Value;
                        props.Save(session);
                    }
                }

                #endregion

                #region Телефонные аккаунты

                // SIP accounts follow the delete, update, create order used for every collection
                // below.
                if (VspClient.UserRights.Allow(UserRightEnum.SipConfig))
                {
                    var cur = session
                        .Query<DbSipAccount>()
                        .Where(r => r.SystemNodeId == dbSystemNode)
                        .ToArray();

                    // Удаледить лишние.
                    foreach (DbSipAccount dbSipAccount in cur.Where(sipAccount => !systemNode.SipAccounts.Select(r => r.Id).Contains(sipAccount.Id)))
                    {
                        // Before the account is deleted, each connection that points at it loses
                        // the link and gets Type 16, so no connection is left referring to a
                        // deleted row.
                        foreach (DbGroupConnection o in session.Query<DbGroupConnection>()
                            .Where(it => it.SipAccountId == dbSipAccount))
                        {
                            o.SipAccountId = null;
                            o.Type = 16;
                        }
                        // Accounts are matched only by Id; a model item with a null Id never
                        // matches a stored account, so it cannot keep one from being deleted.
                        dbSipAccount.Delete();
                    }

                    // Изменить существующие.
                    foreach (DbSipAccount dbSipAccount in cur)
                    {
                        // Accounts deleted above are still in cur but have no matching model Id,
                        // so they are skipped here.
                        SipAccount sipAccount = systemNode.SipAccounts.FirstOrDefault(r => dbSipAccount.Id == r.Id);
                        if (sipAccount != null)
                        {
                            dbSipAccount.Name = sipAccount.Name;
                            dbSipAccount.RegistrarServer = sipAccount.RegistrarServer;
                            dbSipAccount.ProxyServer = sipAccount.ProxyServer;
                            dbSipAccount.StunServer = sipAccount.StunServer;
                            dbSipAccount.Domain = sipAccount.Domain;
                            dbSipAccount.UserName = sipAccount.UserName;
                            dbSipAccount.AuthenticationName = sipAccount.AuthenticationName;
                            // The model password is passed through the one-argument
                            // CryptStringToStringUTF8 before it is stored; Edit passes stored
                            // values through the form with true.
                            dbSipAccount.Password = CryptHelper.CryptStringToStringUTF8(sipAccount.Password);
                            dbSipAccount.CountThread = sipAccount.CountThread;
                            dbSipAccount.Protocol = sipAccount.Protocol;
                            dbSipAccount.Expires = sipAccount.Expires;
                        }
                    }

                    //Добавить новые.
                    foreach (SipAccount sipAccount in systemNode.SipAccounts.Where(r => r.Id == null))
                        new DbSipAccount(session)
                        {
                            // An XPO object built with the session belongs to that unit of work,
                            // so it is saved by the next CommitChanges without a separate Save
                            // call.
                            SystemNodeId = dbSystemNode,
                            Name = sipAccount.Name,
                            RegistrarServer = sipAccount.RegistrarServer,
                            ProxyServer = sipAccount.ProxyServer,
                            StunServer = sipAccount.StunServer,
                            Domain = sipAccount.Domain,
                            UserName = sipAccount.UserName,
                            AuthenticationName = sipAccount.AuthenticationName,
                            Password = CryptHelper.CryptStringToStringUTF8(sipAccount.Password),
                            CountThread = sipAccount.CountThread,
                            Protocol = sipAccount.Protocol,
                            Expires = sipAccount.Expires
                        };
                }

                #endregion

                #region Модемы

                // Modems are reconciled in three passes: stored pools, new pools, then modems
                // outside any pool.
                if (VspClient.UserRights.Allow(UserRightEnum.ModemsConfig))
                {
                    // Пулы.
                    DbModemPool[] dbPools = session
                        .Query<DbModemPool>()
                        .Where(r => r.SystemNodeId == dbSystemNode)
                        .ToArray();
                    // A pool gone from the model is removed with all its modems, each unlinked
                    // from connections by DeleteModem, and the connections that point at the pool
                    // are unlinked before the pool itself is deleted.
                    foreach (DbModemPool dbPool in dbPools.Where(x => !systemNode.Pools.Select(r => r.Id).Contains(x.Id)))
                    {
                        foreach (DbModem modem in session.Query<DbModem>().Where(r => r.ModemPoolId == dbPool))
                            DeleteModem(modem);
                        foreach (DbGroupConnection link in session.Query<DbGroupConnection>()
                            .Where(r => r.ModemPoolId == dbPool))
                            link.ModemPoolId = null;
                        dbPool.Delete();
                    }

                    // Pools deleted above have no matching model Id and are skipped; each kept
                    // pool is renamed and its modems reconciled in the same delete, update, create
                    // order.
                    foreach (DbModemPool dbPool in dbPools)
                    {
                        Pool pool = systemNode.Pools.FirstOrDefault(r => dbPool.Id == r.Id);
                        if (pool != null)
                        {
                            dbPool.Name = pool.Name;

                            // Модемы.
                            DbModem[] dbModems = session
                                .Query<DbModem>()
                                .Where(r => r.ModemPoolId == dbPool)
                                .ToArray();
                            foreach (DbModem dbModem in dbModems.Where(modem => !pool.Modems.Select(r => r.Id).Contains(modem.Id)))
                                DeleteModem(dbModem);

                            foreach (DbModem dbModem in dbModems)
                            {
                                Modem modem = pool.Modems.FirstOrDefault(r => dbModem.Id == r.Id);
                                if (modem != null)
                                    UpdateModem(dbModem, modem);
                            }

                            // Only modems with no Id are created; one whose Id matches no stored
                            // modem of this pool is neither updated nor created.
                            foreach (Modem modem in pool.Modems.Where(r => !r.Id.HasValue))
                                CreateModem(session, dbSystemNode, dbPool, modem);
                        }
                    }

                    //Создать новые пулы.
                    foreach (Pool pool in systemNode.Pools.Where(r => r.Id == null))
                    {
                        // A new pool has no stored modems, so every model modem in it is created
                        // regardless of its Id.
                        DbModemPool dbPool = new DbModemPool(session) {SystemNodeId = dbSystemNode, Name = pool.Name};
                        foreach (Modem r in pool.Modems)
                            CreateModem(session, dbSystemNode, dbPool, r);
                    }

                    //Модемы вне пулов
                    DbModem[] createdModems =
                        session.Query<DbModem>().Where(r => r.SystemNodeId == dbSystemNode && r.ModemPoolId == null)
                            .ToArray();
                    // Stored unpooled modems are matched against systemNode.Modems only; the query
                    // runs before the new unpooled modems are created below.
                    foreach (DbModem dbModem in createdModems.Where(modem =>
                        !systemNode.Modems.Select(r => r.Id).Contains(modem.Id)))
                        DeleteModem(dbModem);

                    // Deleted modems stay in the array but have no matching model Id, so
                    // UpdateModem is not called for them.
                    foreach (DbModem dbModem in createdModems)
                    {
                        Modem modem = systemNode.Modems.FirstOrDefault(r => dbModem.Id == r.Id);
                        if (modem != null)
                            UpdateModem(dbModem, modem);
                    }

                    //Создать новые модемы
                    foreach (Modem modem in systemNode.Modems.Where(r => !r.Id.HasValue))
                        CreateModem(session, dbSystemNode, null, modem);
                }

                #endregion

                #region Переадресация

                // Endpoints are deleted without touching other rows; the node's redirect
                // properties are reset after the first commit.
                if (VspClient.UserRights.Allow(UserRightEnum.RedirectConfig))
                {
                    // Удалить лишние.
                    DbRedirectEndpoint[] cur = session
                        .Query<DbRedirectEndpoint>()
                        .Where(r => r.SystemNodeId == dbSystemNode)
                        .ToArray();
                    // Endpoints whose Id is not in the model are deleted; a model item with a null
                    // Id matches none.
                    foreach (DbRedirectEndpoint redirectEndPoint in cur.Where(redirectEndPoint => !systemNode.RedirectEndPoints.Select(r => r.Id).Contains(redirectEndPoint.Id)))
                        redirectEndPoint.Delete();

                    // Изменить существующие.
                    foreach (DbRedirectEndpoint dbRedirectEndPoint in cur)
                    {
                        // Looks up the model endpoint with this row's Id; endpoints deleted above
                        // find none and are skipped.
                        RedirectEndpoint redirectEndPoint =
                            systemNode.RedirectEndPoints.FirstOrDefault(r => dbRedirectEndPoint.Id == r.Id);
                        if (redirectEndPoint != null)
                        {
                            dbRedirectEndPoint.Name = redirectEndPoint.Name;
                            dbRedirectEndPoint.Host = redirectEndPoint.Host;
                            dbRedirectEndPoint.Port = redirectEndPoint.Port;
                        }
                    }

                    //Добавить новый.
                    foreach (RedirectEndpoint r in systemNode.RedirectEndPoints.Where(r => r.Id == null))
                        new DbRedirectEndpoint(session)
                        {
                            // New endpoints are saved by the first commit, which the name lookup
                            // below relies on.
                            SystemNodeId = dbSystemNode,
                            Name = r.Name,
                            Host = r.Host,
                            Port = r.Port
                        };
                }

                #endregion

                #region LoRa-сервера

                // LoRa servers follow the same order; unlike SIP accounts, a deleted server's
                // connections only lose the link and keep their Type.
                if (VspClient.UserRights.Allow(UserRightEnum.LoraConfig))
                {
                    var cur = session
                        .Query<DbLoRaServer>()
                        .Where(r => r.SystemNodeId == dbSystemNode)
                        .ToArray();

                    //Удалить лишние.
                    foreach (DbLoRaServer dbLoraServer in cur.Where(loraServer =>
                        !systemNode.LoraServers.Select(r => r.Id).Contains(loraServer.Id)))
                    {
                        // Each connection that points at the server loses the link before the
                        // server row is deleted.
                        foreach (DbGroupConnection o in session
                            .Query<DbGroupConnection>()
                            .Where(r => r.LoRaServerId == dbLoraServer))
                            o.LoRaServerId = null;

                        dbLoraServer.Delete();
                    }

                    // Изменить существующие.
                    foreach (DbLoRaServer dbLoraServer in cur)
                    {
                        LoRaServer loraServer =
                            systemNode.LoraServers.FirstOrDefault(r => dbLoraServer.Id == r.Id);
                        if (loraServer != null)
                        {
                            dbLoraServer.Name = loraServer.Name;
                            // Operator is stored as its integer value; Edit turns it back into the
                            // enum name.
                            dbLoraServer.Type = (int)loraServer.Operator;
                            dbLoraServer.NetworkAddress = loraServer.NetworkAddress;
                            dbLoraServer.UserName = loraServer.UserName;
                            // Token and password go through the same one-argument
                            // CryptStringToStringUTF8 call as SIP passwords.
                            dbLoraServer.Token = CryptHelper.CryptStringToStringUTF8(loraServer.Token);
                            dbLoraServer.Password = CryptHelper.CryptStringToStringUTF8(loraServer.Password);
                        }
                    }

                    // Servers with a null Id become new rows in this unit of work.
                    foreach (LoRaServer r in systemNode.LoraServers.Where(r => r.Id == null))
                        new DbLoRaServer(session)
                        {
                            SystemNodeId = dbSystemNode,
                            Name = r.Name,
                            Type = (int)r.Operator,
                            NetworkAddress = r.NetworkAddress,
                            UserName = r.UserName,
                            Token = CryptHelper.CryptStringToStringUTF8(r.Token),
                            Password = CryptHelper.CryptStringToStringUTF8(r.Password)
                        };
                }

                #endregion

                // Stores all collection changes, so endpoints created in this save exist in the
                // database before the redirect lookup runs.
                session.CommitChanges();

                #region Переадресация

                if (VspClient.UserRights.Allow(UserRightEnum.RedirectConfig))
                {
                    // Uses the same RedirectConfig right as the endpoint list, so the properties
                    // change only when the list could.
                    SystemNodePropertiesRedirect props = SystemNodePropertiesRedirect.FromDb(session, dbSystemNode);
                    if (props != null)
                    {
                        // Every endpoint is loaded and filtered in memory by node and name, and
                        // the first match's Id is kept. With no match, or a null RedirectKnown,
                        // the property becomes null. For example, RedirectKnown "Main" with an
                        // endpoint named "Main" added in this save stores that new endpoint's Id.
                        props.RedirectEndpointIdKnown = session
                            .Query<DbRedirectEndpoint>()
                            .ToArray()
                            .Where(r => r.SystemNodeId == dbSystemNode && r.Name == systemNode.RedirectKnown)
                            .FirstOrDefault()?.Id;
                        // Resolved the same way from RedirectUnknown.
                        props.RedirectEndpointIdUnknown = session
                            .Query<DbRedirectEndpoint>()
                            .ToArray()
                            .Where(r => r.SystemNodeId == dbSystemNode && r.Name == systemNode.RedirectUnknown)
                            .FirstOrDefault()?.Id;
                        props.Save(session);
                    }
                }

                #endregion

                // Stores the redirect properties before the modem-switching rows are written.
                session.CommitChanges();

                #region Изменение переключения между модемами в пуле на NO CARRIER CSD

                // Each switching setting is a name/value row that is found or created, then
                // overwritten.
                DbSystemNodeProperty nextModemOnNoCarrierCsd =
                    session
                        .Query<DbSystemNodeProperty>()
                        .FirstOrDefault(r =>
                            r.SystemNodeId == dbSystemNode && r.Name == "Modem.NextModemOnNoCarrierCsd");

                //Если запись нет в базе создать её
                if (nextModemOnNoCarrierCsd == null)
                {
                    // A node without the row gets one, so the value below always has somewhere to
                    // go.
                    nextModemOnNoCarrierCsd =
                        new DbSystemNodeProperty(session) {SystemNodeId = dbSystemNode, Name = "Modem.NextModemOnNoCarrierCsd"};
                    // Registers the new row with the session so the final commit stores it.
                    session.Save(nextModemOnNoCarrierCsd);
                }
                //Установить значение переключения
                nextModemOnNoCarrierCsd.Value = systemNode.NextModemOnNoCarrierCsd.ToString().ToLower();

                //Количество переключений
                DbSystemNodeProperty countNextModemOnNoCarrierCsd =
                    session
                        .Query<DbSystemNodeProperty>()
                        .FirstOrDefault(r =>
                            r.SystemNodeId == dbSystemNode && r.Name == "Modem.countNextModemOnNoCarrierCsd");

                //Если запись нет в базе создать её
                if (countNextModemOnNoCarrierCsd == null)
                {
                    // Created the same way as the switching row above.
                    countNextModemOnNoCarrierCsd =
                        new DbSystemNodeProperty(session)
                        {
                            SystemNodeId = dbSystemNode, Name = "Modem.countNextModemOnNoCarrierCsd"
                        };
                    // Registers the count row so the final commit stores it.
                    session.Save(countNextModemOnNoCarrierCsd);
                }

                //Установить количество переключений
                countNextModemOnNoCarrierCsd.Value = systemNode.LimitTransitions.ToString();

                // Stores both switching values; LimitTransitions of 0 or less makes Edit report
                // countNextModemOnNoCarrierCsd false.
                session.CommitChanges();

                #endregion
            });
        }

        /// <summary>
        /// Creates a modem row for the node; dbModemPool is null for a modem outside any pool. The
        /// row joins the unit of work and is stored by the first commit in Save.
        /// </summary>
        private void CreateModem(UnitOfWork session, DbSystemNode dbSystemNode, DbModemPool dbModemPool, Modem modem)
        {
            DbModem dbModem = new DbModem(session);
            dbModem.SystemNodeId = dbSystemNode;
            dbModem.ModemPoolId = dbModemPool;
            dbModem.Name = modem.Name;
            // The model sends a port number and the row stores a port name, the reverse of
            // GetSerialPortNumber in Edit.
            dbModem.ComPortName = SerialPortHelper.GetSerialPortName(modem.ComPort);
            dbModem.ComSpeeds = modem.ComSpeeds;
            dbModem.ModemInitString = modem.ModemInitString;
            dbModem.IsDisabled = modem.IsDisabled;
            dbModem.CBSTSpeed = modem.CBSTSpeed;
        }

        /// <summary>
        /// Copies the same editable fields as CreateModem; the node and pool links are left as they
        /// are.
        /// </summary>
        private void UpdateModem(DbModem dbModem, Modem modem)
        {
            dbModem.Name = modem.Name;
            dbModem.ComPortName = SerialPortHelper.GetSerialPortName(modem.ComPort);
            dbModem.ComSpeeds = modem.ComSpeeds;
            dbModem.ModemInitString = modem.ModemInitString;
            dbModem.IsDisabled = modem.IsDisabled;
            dbModem.CBSTSpeed = modem.CBSTSpeed;
        }

        /// <summary>
        /// Uses the modem's own session, so it works with the unit of work that loaded the modem
        /// and needs no session argument.
        /// </summary>
        private void DeleteModem(DbModem dbModem)
        {
            // Отвязать модем от подключений и удалить его.
            foreach (DbGroupConnection connection in dbModem.Session.Query<DbGroupConnection>()
                .Where(r => r.ModemId == dbModem))
                connection.ModemId = null;
            // The connection links are cleared first, so no connection is left referring to the
            // deleted modem.
            dbModem.Delete();
        }
    }
}
