/*
 * Builds an ExternalData snapshot of the ObvaTo4 configuration and runs setup SQL scripts for
 * export. GetExternalData reads the equipment scheme, the settings, group, network, schedule and
 * balance-group data contexts, and a UiServiceObvaTo4 query service, and turns each source item
 * into a database record object. Records go to result.UpdateObject in a fixed sequence: version
 * and user, then categories, purposes and types, then connections, then equipment with its
 * assignments and settings, then networks with their addresses, nodes and node equipment, and
 * finally measurement schedules and balance groups. ExportTable picks a script and a dump file by
 * variant name and uses them according to the export type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External.ObvaTo3;

namespace ObvaTo.External.ObvaTo4
{

    public partial class ExternalConnectionObvaTo4 : ExternalConnection<ExternalConnectionSettingsObvaTo4>
    {
        /// <summary>
        /// Fixed display title for this connection type.
        /// </summary>
        public override string Title { get => "Внешняя БД ObvaTo4"; }

        /// <summary>
        /// This connection does not offer password changes.
        /// </summary>
        public override bool CanChangePassword => false;

        /// <summary>
        /// All the work runs inside Task.Run on a thread-pool thread. Any exception thrown while
        /// the contexts or the service are read surfaces as a faulted task when the caller awaits
        /// it.
        /// </summary>
        public override Task<ExternalData> GetExternalData()
        {
            return Task.Run(() =>
            {
                // Every record built below is bound to result.Session, so this object has to exist
                // before any record is created.
                var result = new ExternalData(true, true);

                #region Версия
                // Each UpdateObject call in the reference sections passes an empty instance first
                // and a populated, session-bound instance second. This section writes a single
                // version row with Id 1.
                result.UpdateObject(new DbSp3Version(), new DbSp3Version(result.Session)
                {
                    Id = 1,
                    Version1 = 4,
                    Version2 = 69,
                    Version3 = 0,
                    Version4 = 0,
                    Резерв1 = 0,
                    Резерв2 = null
                });
                #endregion
                #region Пользователь

                #region >> Заголовки

                // Writes one default user with code 1. Its six extra column values are null; only
                // their display names are set.
                result.UpdateObject(new DbПользовательЗаголовки(), new DbПользовательЗаголовки(result.Session)
                {
                    КодПользователя = 1,
                    ИмяПользователя = "Администратор",
                    Пароль = "",
                    salt = null,
                    Contact = null,
                    UserInfo = null,
                    AdditionalColumn1 = null,
                    AdditionalColumn2 = null,
                    AdditionalColumn3 = null,
                    AdditionalColumn4 = null,
                    AdditionalColumn5 = null,
                    AdditionalColumn6 = null,
                    AdditionalColumn1_Name = "Доп.колонка 1",
                    AdditionalColumn2_Name = "Доп.колонка 2",
                    AdditionalColumn3_Name = "Доп.колонка 3",
                    AdditionalColumn4_Name = "Доп.колонка 4",
                    AdditionalColumn5_Name = "Доп.колонка 5",
                    AdditionalColumn6_Name = "Доп.колонка 6",
                });
                #endregion

                #region >> Строки

                // Binds the default user (code 1) to node code -1 through a single row whose row
                // code is 1.
                result.UpdateObject(new DbПользовательСтроки(), new DbПользовательСтроки(result.Session)
                {
                    КодСтрокиПользователя = 1,
                    КодПользователя = 1,
                    КодУзла = -1
                });

                #endregion

                #endregion
                #region Категории приборов

                // Categories and purposes are copied as one record per scheme item, with Id, Code
                // and Number converted to int by explicit casts.
                foreach (var a in Scheme.EquipCategories.EquipCategories)
                {
                    result.UpdateObject(new DbCategory(), new DbCategory(result.Session)
                    {
                        Id = (int)a.Id,
                        Name = a.Name,
                        Code = (int)a.Code,
                        Number = (int)a.Number,
                    });
                }

                #endregion
                #region Назначения приборов

                foreach (var a in Scheme.EquipAssigns.EquipAssings)
                {
                    result.UpdateObject(new DbPurpose(), new DbPurpose(result.Session)
                    {
                        Id = (int)a.Id,
                        Name = a.Name,
                        Code = (int)a.Code,
                        Number = (int)a.Number,
                    });
                }

                #endregion
                #region Типы приборов

                #region >> Типы

                // Category and Assign are dereferenced without a null check, so every type needs
                // both. The download bounds stay null when the scheme value has none.
                foreach (var a in Scheme.EquipTypes.EquipTypes)
                {
                    result.UpdateObject(new DbEquipType(), new DbEquipType(result.Session)
                    {
                        Id = (int)a.Id,
                        Name = a.Name,
                        CategoryId = (int)a.Category.Id,
                        PurposeId = (int)a.Assign.Id,
                        DownloadFrom = a.DownloadFrom.HasValue ? (int?)a.DownloadFrom.Value : null,
                        DownloadTo = a.DownloadTo.HasValue ? (int?)a.DownloadTo.Value : null,
                    });
                }

                #endregion
                #region >> Встроенные приборы

                // Writes one row for each embedded type of each host type. The row links the host
                // id to the embedded type's Equip id and carries its Address.
                foreach (var b in Scheme.EquipTypes.EquipTypes)
                {
                    foreach (var e in b.EmbeddedEquipTypes)
                    {
                        result.UpdateObject(new DbEquipTypeEmbedded(), new DbEquipTypeEmbedded(result.Session)
                        {
                            Id = (int)e.Id,
                            Address = e.Address,
                            HostEquipTypeId = (int)b.Id,
                            EmbeddedEquipTypeId = (int)e.Equip.Id
                        });
                    }
                }

                #endregion
                #region >> Линии связи (0)

                foreach (var a in Scheme.EquipTypes.EquipTypes)
                {
                    result.UpdateObject(new DbEquipTypeLink(), new DbEquipTypeLink(result.Session)
                    {
                        Id = (int)a.Id,
                        Line = 0x00
                    });
                }

                #endregion
                #region >> Линии связи (1)

                foreach (var b in Scheme.EquipTypes.EquipTypes)
                {

                    // Channels takes the first four of the graph's channel bytes and combines them
                    // into an Int32 in the machine's byte order. BitConverter throws
                    // ArgumentException if there are fewer than four bytes. For example, bytes 1,
                    // 0, 0, 0 give 1 on a little-endian machine. A missing CategoryChannel gives
                    // null.
                    foreach (var g in b.Line1Graphs)
                        result.UpdateObject(new DbEquipTypeLink(), new DbEquipTypeLink(result.Session)
                        {
                            Id = (int)b.Id,
                            CategoryChannel = (int?)g.CategoryChannel?.Id,
                            Channels = BitConverter.ToInt32(g.Channels.ToArray(), 0),
                            GraphId = (int)g.Graph.Id,

                            Line = 0x01
                        });
                }

                #endregion
                #region >> Линии связи (2)

                foreach (var b in Scheme.EquipTypes.EquipTypes)
                {
                    // The four line blocks are identical except for the graph list they read and
                    // the Line value they write.
                    foreach (var g in b.Line2Graphs)
                        result.UpdateObject(new DbEquipTypeLink(), new DbEquipTypeLink(result.Session)
                        {
                            Id = (int)b.Id,
                            CategoryChannel = (int?)g.CategoryChannel?.Id,
                            Channels = BitConverter.ToInt32(g.Channels.ToArray(), 0),
                            GraphId = (int)g.Graph.Id,

                            Line = 0x02
                        });
                }

                #endregion
                #region >> Линии связи (3)

                foreach (var b in Scheme.EquipTypes.EquipTypes)
                {
                    foreach (var g in b.Line3Graphs)
                        result.UpdateObject(new DbEquipTypeLink(), new DbEquipTypeLink(result.Session)
                        {
                            Id = (int)b.Id,
                            CategoryChannel = (int?)g.CategoryChannel?.Id,
                            Channels = BitConverter.ToInt32(g.Channels.ToArray(), 0),
                            GraphId = (int)g.Graph.Id,

                            Line = 0x03
                        });
                }

                #endregion
                #region >> Линии связи (4)

                foreach (var b in Scheme.EquipTypes.EquipTypes)
                {
                    foreach (var g in b.Line4Graphs)
                        result.UpdateObject(new DbEquipTypeLink(), new DbEquipTypeLink(result.Session)
                        {
                            Id = (int)b.Id,
                            CategoryChannel = (int?)g.CategoryChannel?.Id,
                            Channels = BitConverter.ToInt32(g.Channels.ToArray(), 0),
                            GraphId = (int)g.Graph.Id,

                            Line = 0x04
                        });
                }

                #endregion

                #endregion
                #region Расчетные категории приборов

                foreach (var a in Scheme.EquipCategories.EquipCategories)
                {
                    result.UpdateObject(new DbCategoryBalance(), new DbCategoryBalance(result.Session)
                    {
                        Id = (int)a.Id,
                        Name = a.Name,
                        Code = (int)a.Code,
                        Number = (int)a.Number,
                    });
                }

                #endregion
                #region Расчетные назначения приборов

                foreach (var a in Scheme.EquipAssigns.EquipAssings)
                {
                    result.UpdateObject(new DbPurposeBalance(), new DbPurposeBalance(result.Session)
                    {
                        Id = (int)a.Id,
                        Name = a.Name,
                        Code = (int)a.Code,
                        Number = (int)a.Number,
                    });
                }

                #endregion
                #region Расчетные типы приборов

                #region >> Типы

                foreach (var a in Scheme.EquipTypes.EquipTypes)
                {
                    result.UpdateObject(new DbEquipTypeBalance(), new DbEquipTypeBalance(result.Session)
                    {
                        Id = (int)a.Id,
                        Name = a.Name,
                        CategoryId = (int)a.Category.Id,
                        PurposeId = (int)a.Assign.Id
                    });
                }

                #endregion
                #region >> Линии связи (1)

                foreach (var b in Scheme.EquipTypes.EquipTypes)
                {

                    foreach (var g in b.Line1Graphs)
                        result.UpdateObject(new DbEquipTypeBalanceLink(), new DbEquipTypeBalanceLink(result.Session)
                        {
                            Id = (int)b.Id,
                            CategoryChannel = (int?)g.CategoryChannel?.Id,
                            Channels = BitConverter.ToInt32(g.Channels.ToArray(), 0),
                            GraphId = (int)g.Graph.Id,

                            Line = 0x01
                        });
                }

                #endregion
                #region >> Линии связи (2)

                foreach (var b in Scheme.EquipTypes.EquipTypes)
                {
                    foreach (var g in b.Line2Graphs)
                        result.UpdateObject(new DbEquipTypeBalanceLink(), new DbEquipTypeBalanceLink(result.Session)
                        {
                            Id = (int)b.Id,
                            CategoryChannel = (int?)g.CategoryChannel?.Id,
                            Channels = BitConverter.ToInt32(g.Channels.ToArray(), 0),
                            GraphId = (int)g.Graph.Id,

                            Line = 0x02
                        });
                }

                #endregion
                #region >> Линии связи (3)

                foreach (var b in Scheme.EquipTypes.EquipTypes)
                {
                    foreach (var g in b.Line3Graphs)
                        result.UpdateObject(new DbEquipTypeBalanceLink(), new DbEquipTypeBalanceLink(result.Session)
                        {
                            Id = (int)b.Id,
                            CategoryChannel = (int?)g.CategoryChannel?.Id,
                            Channels = BitConverter.ToInt32(g.Channels.ToArray(), 0),
                            GraphId = (int)g.Graph.Id,

                            Line = 0x03
                        });
                }

                #endregion
                #region >> Линии связи (4)

                foreach (var b in Scheme.EquipTypes.EquipTypes)
                {
                    foreach (var g in b.Line4Graphs)
                        result.UpdateObject(new DbEquipTypeBalanceLink(), new DbEquipTypeBalanceLink(result.Session)
                        {
                            Id = (int)b.Id,
                            CategoryChannel = (int?)g.CategoryChannel?.Id,
                            Channels = BitConverter.ToInt32(g.Channels.ToArray(), 0),
                            GraphId = (int)g.Graph.Id,

                            Line = 0x04
                        });
                }

                #endregion

                #endregion
                #region Подключения ModemPool

                // Modem pool, LoRa and SIP connections come from the settings context and are
                // copied field by field. LoRa Type is stored as its integer value.
                foreach (var a in SettingsDataContext.SettingsProviderAppData.ModemPool)
                {
                    result.UpdateObject(new DbModemPool(), new DbModemPool(result.Session)
                    {
                        Name = a.Name,
                        Priority = a.Priority,
                        IsEnable = a.IsEnable,
                        MaxUseCount = a.MaxUseCount,
                        Id = a.Id
                    });
                }

                #endregion
                #region Подключения LoRa

                foreach (var a in SettingsDataContext.SettingsProviderAppData.LoraServers)
                {
                    result.UpdateObject(new DbLoRaServer(), new DbLoRaServer(result.Session)
                    {
                        Id = (int)a.Id,
                        Name = a.Name,
                        Note = a.Note,
                        Type = (int)a.Type,
                        Port = a.Port,
                        Address = a.Address,
                    });
                }

                #endregion
                #region Подключения SIP

                foreach (var a in SettingsDataContext.SettingsProviderAppData.SipAccount)
                {
                    result.UpdateObject(new DbSipAccount(), new DbSipAccount(result.Session)
                    {
                        Id = (int)a.Id,
                        SipDomain = a.SipDomain,
                        SipPassword = a.SipPassword,
                        SipUri = a.SipUri,
                        Name = a.Name,
                        Login = a.Login,
                        Note = a.Note,
                    });
                }

                #endregion
                #region Группы подключения

                // ConnectionTypeId is null when a group has no connection type; the other fields
                // are copied unchanged.
                foreach (var a in GroupDataContext.SettingsProviderAppData.Items)
                {
                    result.UpdateObject(new DbGroupConnection(), new DbGroupConnection(result.Session)
                    {
                        Id = (int)a.Id,
                        Name = a.Name,
                        Note = a.Note,
                        PhoneNumber = a.PhoneNumber,
                        IpAddress = a.IpAddress,
                        IpPort = a.IpPort,
                        ConnectionTypeId = a.ConnectionType?.Id,

                        ComPort = a.ComPort,
                        ComSpeed = a.ComSpeed,
                        ExternalBusAddress = a.ExternalBusAddress,

                        TimeOut = a.TimeOut,
                        Properties = a.Properties,
                    });
                }

                #endregion
                #region Оборудование
                {
                    #region >> Список оборудования

                    // One service instance serves every equipment query in this section.
                    UiServiceObvaTo4 uiServiceObvaTo4 = new UiServiceObvaTo4();

                    var dbEquip = uiServiceObvaTo4.AllEquips;

                    // Equipment records use the UpdateObject overload that takes this connection
                    // instead of an empty instance.
                    foreach (var a in dbEquip) result.UpdateObject(a, this);

                    // The equipment ids are joined with commas into an SQL list. Ids 5, 7 and 9
                    // give the filter "5,7,9", and the conditions below become KodAponta IN
                    // (5,7,9). The same filter is reused for settings and sensor properties.
                    var equipIds = dbEquip.GetIntArrayFromProperty(v => v.Id);
                    var filter = string.Join(",", equipIds);

                    #endregion
                    #region >> Назначения

                    #region >>> Список назначений

                    var dbEquipAssigns = new Dictionary<DbEquip, DbEquipAssign[]>();

                    {
                        // Both lookups are keyed by equipment id. The ?.Length > 0 tests below
                        // treat a null result and an empty array the same way.
                        var dbEquipAssignCounts = uiServiceObvaTo4.GetAssignCountAsync($"KodAponta IN ({filter})");

                        var dbEquipAssignsValues = uiServiceObvaTo4.GetAssignValuesAsync($"KodAponta IN ({filter})");

                        // The count assignment is added only when the count lookup returns a
                        // non-empty array, and the value assignment only when the value lookup
                        // does. An equipment item can therefore get zero, one or two assignments,
                        // with count always first.
                        foreach (var a in equipIds)
                        {
                            var assigns = new List<DbEquipAssign>();

                            var requestCount = dbEquipAssignCounts.GetValueOrNull(a);
                            if (requestCount?.Length > 0)
                                assigns.Add(UiServiceObvaTo4.GetAssignCount());
                            var requestValue = dbEquipAssignsValues.GetValueOrNull(a);
                            if (requestValue?.Length > 0)
                                assigns.Add(UiServiceObvaTo4.GetAssignValue());
                            
                            // The keys are new DbEquip objects carrying only Id, not the instances
                            // returned by AllEquips.
                            dbEquipAssigns.Add(new DbEquip() { Id = a }, assigns.ToArray());
                        }
                    }
                    #endregion
                    #region >>> Список назначений - поля

                    // Builds the field list once per distinct assignment across all equipment. An
                    // assignment whose Id matches neither the count constant nor the value
                    // constant gets an empty field array.
                    var dbEquipAssignFields = new Dictionary<DbEquipAssign, DbEquipAssignField[]>();

                    foreach (var a in dbEquipAssigns.Values)
                        foreach (var b in a)
                        {
                            // Skipping keys that are already present stops Dictionary.Add from
                            // throwing when the same assignment turns up for several equipment
                            // items.
                            if (dbEquipAssignFields.ContainsKey(b)) continue;

                            var dbequipAssignFields = new List<DbEquipAssignField>();
                            if (b.Id == EquipConst.EQUIP_ASSIGN_COUNT_ID)
                            {
                                dbequipAssignFields.Add(UiServiceObvaTo4.GetAssignCountDbEquipAssignField());
                            }
                            else if (b.Id == EquipConst.EQUIP_ASSIGN_VALUE_ID)
                            {
                                dbequipAssignFields.Add(UiServiceObvaTo4.GetAssignValueDbEquipAssignField());
                            }

                            dbEquipAssignFields.Add(b, dbequipAssignFields.ToArray());
                        }
                    #endregion
                    #region >>> Запись
                    // Writes each equipment item's assignments and passes the full field map, not
                    // a per-equipment slice.
                    foreach (var a in dbEquipAssigns)
                    {
                        result.UpdateObject(a.Key, a.Value, dbEquipAssignFields);
                    }

                    #endregion
                    #endregion
                    #region >> Настройки

                    #region >>> Список настроек

                    // Settings for all filtered equipment come back from one query and are looked
                    // up by id. Accessing a.Id.Value throws InvalidOperationException for
                    // equipment without an id.
                    var dbEquipSettingsAsync = uiServiceObvaTo4.GetSettings(filter); ;

                    var dbEquipSettings = new Dictionary<DbEquip, DbEquipSetting[]>();
                    // Equipment with no settings maps to an empty array rather than null.
                    foreach (var a in dbEquip) dbEquipSettings.Add(a, dbEquipSettingsAsync.GetValueOrNull(a.Id.Value) ?? new DbEquipSetting[0]);

                    #endregion
                    #region >>> Список настроек - значения

                    // Every distinct setting gets an empty value array; no setting values are
                    // loaded in this pass.
                    var dbEquipSettingValues = new Dictionary<DbEquipSetting, DbEquipSettingValue[]>();

                    foreach (var a in dbEquip)
                    {
                        var dbsList = dbEquipSettingsAsync.GetValueOrNull(a.Id.Value) ?? new DbEquipSetting[0];

                        foreach (var b in dbsList)
                        {
                            if (dbEquipSettingValues.ContainsKey(b)) continue;
                            dbEquipSettingValues.Add(b, new DbEquipSettingValue[0]);
                        }
                    }
                    #endregion
                    #endregion
                    #region >> Свойства оборудования

                    // Sensor properties for all equipment are loaded once and passed along whole.
                    var equipSensorProperties = uiServiceObvaTo4.GetSensorProperties(filter);

                    #endregion
                    #region >> Запись

                    // For each Id-only equipment key, all five maps are passed together in a
                    // single object array, rather than as per-equipment slices.
                    foreach (KeyValuePair<DbEquip, DbEquipAssign[]> a in dbEquipAssigns)
                    {
                        result.UpdateObject(a.Key, new object[]
                        {
                            dbEquipAssigns,
                            dbEquipAssignFields,
                            dbEquipSettings,
                            dbEquipSettingValues,
                            equipSensorProperties
                        });
                    }

                    #endregion
                }
                #endregion
                #region Сеть

                {
                    #region >> Список сети

                    // Network records come from SettingsDataContext, while the address, node and
                    // node equipment loops below read NetworkDataContext.
                    foreach (var a in SettingsDataContext.SettingsProviderAppData.NetworkCollection) result.UpdateObject(a, this);

                    #endregion
                    #region >> Список адресов

                    Dictionary<DbNetwork, DbAddress[]> dbNetworkAddresses = new Dictionary<DbNetwork, DbAddress[]>();
                    foreach (var a in NetworkDataContext.SettingsProviderAppData.NetworkCollection)
                    {
                        // A network with a null address list gets no map entry, so nothing is
                        // written for it below. A network with an empty list gets an empty array.
                        if (a.AddressList == null) continue;

                        List<DbAddress> dbAddresses = new List<DbAddress>();
                        foreach (var address in a.AddressList)
                        {
                            dbAddresses.Add(new DbAddress()
                            {
                                Id = address.Id,
                                City = address.City,
                                Street = address.Street,
                                House = address.House,
                                Flat = address.Flat,

                                Filter = address.Filter,
                                FilterOption = address.FilterOption,
                                Term = address.Term
                            });
                        }
                        // Keyed by an Id-only DbNetwork, as the equipment maps are.
                        dbNetworkAddresses.Add(new DbNetwork() { Id = a.Id }, dbAddresses.ToArray());
                    }
                    #endregion

                    #region >> Список узлов

                    Dictionary<DbNetwork, DbNode[]> dbNodes = new Dictionary<DbNetwork, DbNode[]>();
                    foreach (var a in NetworkDataContext.SettingsProviderAppData.NetworkCollection)
                    {
                        // Reserve and group rows for a node are written straight away while the
                        // node list is built, so they reach result before the nodes themselves,
                        // which are written at the final step.
                        if (a.NodeCollection == null) continue;

                        List<DbNode> dbNodeList = new List<DbNode>();
                        foreach (var b in a.NodeCollection)
                        {
                            dbNodeList.Add(new DbNode()
                            {
                                Id = b.Id,
                                Name = b.Name,
                                AddressName = b.AddressName,
                                AddressId = b.AddressId,
                                NetworkId = (int)a.Id,
                                CounterType = b.CounterType,
                                CounterId = b.CounterId,
                                SchemeGroupId = b.MeasureSchemeGroup?.Id
                            });

                            // Writes one DbNodeReserve row per reserved node id, each using the
                            // owning node's id as Id.
                            if (b.ReserveZone != null)
                            {
                                foreach (var d in b.ReserveZone.NodeIds)
                                {
                                    result.UpdateObject(new DbNodeReserve(), new DbNodeReserve(result.Session)
                                    {
                                        Id = b.Id,
                                        NodeIds = d
                                    });
                                }
                            }

                            if (b.Groups != null)
                            {
                                foreach (var d in b.Groups)
                                {
                                    
                                    // Writes one DbNodeGroup row per group id of the node, again
                                    // with the node's id as Id.
                                    result.UpdateObject(new DbNodeGroup(), new DbNodeGroup(result.Session)
                                    {
                                        Id = b.Id,
                                        GroupId = d
                                    });
                                }
                            }
                        }
                        dbNodes.Add(new DbNetwork() { Id = a.Id }, dbNodeList.ToArray());
                    }
                    #endregion
                    #region >> Список оборудований
                    
                    Dictionary<DbNode, DbNodeEquip[]> dbNodeEquips = new Dictionary<DbNode, DbNodeEquip[]>();
                    foreach (var a in NetworkDataContext.SettingsProviderAppData.NetworkCollection)
                    {
                        if (a.NodeCollection == null) continue;
                        foreach (var b in a.NodeCollection)
                        {
                            // Nodes with a null equipment collection are skipped and get no map
                            // entry. Equip and Graph are read without null checks, so every node
                            // equipment item needs both.
                            if (b.NodeEquipCollection == null) continue;

                            List<DbNodeEquip> dbNodeEquipList = new List<DbNodeEquip>();
                            foreach (var c in b.NodeEquipCollection)
                            {
                                // Optional references such as DownloadFrom and the install
                                // endpoints become null ids when absent. K is copied into a new
                                // array.
                                dbNodeEquipList.Add(new DbNodeEquip()
                                {
                                    Id = c.Id,
                                    AddressHex = c.AddressHex,
                                    DownloadFrom = c.DownloadFrom?.Id,
                                    DownloadTo = c.DownloadTo?.Id,
                                    EquipId = c.Equip.Id,
                                    EquipInstallFromId = c.EquipInstallFrom?.Id,
                                    EquipInstallLink = (int)c.EquipInstallLink,
                                    EquipInstallToId = c.EquipInstallTo?.Id,
                                    GraphId = c.Graph.Id,
                                    GraphNumber = c.GraphNumber,
                                    GroupAddress = c.GroupAddress,
                                    LineNumber = c.LineNumber,
                                    NodeId = b.Id,
                                    FactoryNumber = c.FactoryNumber,
                                    LineMultiplier = c.LineMultiplier,
                                    K = c.K.ToArray()
                                });
                            }
                            dbNodeEquips.Add(new DbNode() { Id = b.Id }, dbNodeEquipList.ToArray());
                        }
                    }
                    #endregion

                    #region >> Запись Сети

                    // Addresses are written before nodes, which carry AddressId, and nodes before
                    // node equipment, which carries NodeId.
                    foreach (var a in dbNetworkAddresses)
                        result.UpdateObject(a.Key, a.Value);

                    foreach (var a in dbNodes)
                        result.UpdateObject(a.Key, a.Value);

                    foreach (var a in dbNodeEquips)
                        result.UpdateObject(a.Key, a.Value);

                    #endregion
                }

                #endregion
                #region Расписания измерений

                {
                    #region >> Группы расписаний

                    // Schedule data has four levels: group, scheme, list and list item. Each block
                    // below walks the whole tree again from the top and skips any level whose
                    // child collection is null.
                    foreach (var a in SchemeDataContext.SettingsProviderAppData.MeasureSchemeGroupCollection)
                    {
                        result.UpdateObject(new DbMeasureSchemeGroup(), new DbMeasureSchemeGroup(result.Session)
                        {
                            Id = (int)a.Id,
                            Name = a.Name,
                            Note = a.Note,
                        });
                    }

                    #endregion
                    #region >> Группы расписаний - элементы

                    foreach (var a in SchemeDataContext.SettingsProviderAppData.MeasureSchemeGroupCollection)
                    {
                        if (a.SchemeGroupMeasures != null)
                        {
                            foreach (var b in a.SchemeGroupMeasures)
                            {
                                // Each scheme row records its parent group's id as GroupSchemeId.
                                result.UpdateObject(new DbMeasureSchemeGroupItem(), new DbMeasureSchemeGroupItem(result.Session)
                                {
                                    Id = b.Id,
                                    GroupSchemeId = (int)a.Id,
                                    Priority = b.Priority,
                                    SchemeName = b.Name,
                                    SchemeNote = b.Note
                                });
                            }
                        }
                    }

                    #endregion
                    #region >> Списки расписаний

                    foreach (var a in SchemeDataContext.SettingsProviderAppData.MeasureSchemeGroupCollection)
                    {
                        if (a.SchemeGroupMeasures != null)
                        {
                            foreach (var b in a.SchemeGroupMeasures)
                            {
                                if (b.MeasureSchemeLists != null)
                                {
                                    foreach (var d in b.MeasureSchemeLists)
                                    {
                                        // Each list row records its parent scheme's id as
                                        // SchemeId.
                                        result.UpdateObject(new DbMeasureSchemeList(), new DbMeasureSchemeList(result.Session)
                                        {
                                            Id = d.Id,
                                            SchemeId = (int)b.Id,
                                            Note = d.Note
                                        });
                                    }
                                }
                            }
                        }
                    }

                    #endregion
                    #region >> Списки расписаний - элементы - каждый день

                    foreach (var a in SchemeDataContext.SettingsProviderAppData.MeasureSchemeGroupCollection)
                    {
                        if (a.SchemeGroupMeasures != null)
                        {
                            foreach (var b in a.SchemeGroupMeasures)
                            {
                                if (b.MeasureSchemeLists != null)
                                {
                                    foreach (var d in b.MeasureSchemeLists)
                                    {
                                        if (d.MeasureSchemeListEveryDayItems != null)
                                        {
                                            foreach (var e in d.MeasureSchemeListEveryDayItems)
                                            {
                                                // Every-day items fix Scheme at 0 and
                                                // SchemeListIndex at -1 and leave the fourth repeat
                                                // slot null. Slots are paired: RepeatFrom1 takes the
                                                // cast RepeatFrom1 and RepeatFrom2 takes
                                                // RepeatFromValue1, and slots 3/4 and 5/6 follow the
                                                // same pattern. TimeSpan values are stored as total
                                                // seconds, so 08:30 becomes 30600.
                                                result.UpdateObject(new DbMeasureSchemeListItem(), new DbMeasureSchemeListItem(result.Session)
                                                {
                                                    Id = (int)e.Id,
                                                    SchemeListId = (int)d.Id,

                                                    Scheme = 0x00,
                                                    SchemeListIndex = -1,

                                                    СonnectionFrom = e.СonnectionFrom.TotalSeconds,
                                                    СonnectionRepeat = e.СonnectionRepeat,
                                                    СonnectionTo = e.СonnectionTo.TotalSeconds,

                                                    InterrogationFrom = e.InterrogationFrom.TotalSeconds,
                                                    InterrogationRepeat = e.InterrogationRepeat,
                                                    InterrogationTo = e.InterrogationTo.TotalSeconds,

                                                    RepeatFrom1 = (int)e.RepeatFrom1,
                                                    RepeatFrom2 = e.RepeatFromValue1,
                                                    RepeatInterval1 = e.RepeatInterval1.TotalSeconds,

                                                    RepeatFrom3 = (int)e.RepeatFrom3,
                                                    RepeatFrom4 = e.RepeatFromValue3,
                                                    RepeatInterval2 = e.RepeatInterval2.TotalSeconds,

                                                    RepeatFrom5 = (int)e.RepeatFrom5,
                                                    RepeatFrom6 = e.RepeatFromValue5,
                                                    RepeatInterval3 = e.RepeatInterval3.TotalSeconds,
                                                    
                                                    RepeatFrom7 = null,
                                                    RepeatFrom8 = null,
                                                    RepeatInterval4 = null,
                                                    
                                                    ConnectionOption = (int)e.ConnectionOption,
                                                    ConnectionAttempt = e.ConnectionAttempt,

                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    #endregion
                    #region >> Списки расписаний - элементы - по дням

                    foreach (var a in SchemeDataContext.SettingsProviderAppData.MeasureSchemeGroupCollection)
                    {
                        if (a.SchemeGroupMeasures != null)
                        {
                            foreach (var b in a.SchemeGroupMeasures)
                            {
                                if (b.MeasureSchemeLists != null)
                                {
                                    foreach (var d in b.MeasureSchemeLists)
                                    {
                                        if (d.MeasureSchemeListItems != null)
                                        {
                                            foreach (var e in d.MeasureSchemeListItems)
                                            {
                                                // Per-day items go to the same
                                                // DbMeasureSchemeListItem table as every-day items.
                                                // Here Scheme and SchemeListIndex come from the
                                                // item, and all four repeat slots are filled, with
                                                // RepeatFrom7 and RepeatFromValue7 feeding slots 7
                                                // and 8.
                                                result.UpdateObject(new DbMeasureSchemeListItem(), new DbMeasureSchemeListItem(result.Session)
                                                {
                                                    Id = (int)e.Id,
                                                    SchemeListId = (int)d.Id,

                                                    Scheme = (int)e.Scheme,
                                                    SchemeListIndex = e.SchemeListIndex,

                                                    СonnectionFrom = e.СonnectionFrom.TotalSeconds,
                                                    СonnectionRepeat = e.СonnectionRepeat,
                                                    СonnectionTo = e.СonnectionTo.TotalSeconds,

                                                    InterrogationFrom = e.InterrogationFrom.TotalSeconds,
                                                    InterrogationRepeat = e.InterrogationRepeat,
                                                    InterrogationTo = e.InterrogationTo.TotalSeconds,

                                                    RepeatFrom1 = (int)e.RepeatFrom1,
                                                    RepeatFrom2 = e.RepeatFromValue1,
                                                    RepeatInterval1 = e.RepeatInterval1.TotalSeconds,

                                                    RepeatFrom3 = (int)e.RepeatFrom3,
                                                    RepeatFrom4 = e.RepeatFromValue3,
                                                    RepeatInterval2 = e.RepeatInterval2.TotalSeconds,

                                                    RepeatFrom5 = (int)e.RepeatFrom5,
                                                    RepeatFrom6 = e.RepeatFromValue5,
                                                    RepeatInterval3 = e.RepeatInterval3.TotalSeconds,

                                                    RepeatFrom7 = (int)e.RepeatFrom7,
                                                    RepeatFrom8 = e.RepeatFromValue7,
                                                    RepeatInterval4 = e.RepeatInterval4.TotalSeconds,

                                                    ConnectionOption = (int)e.ConnectionOption,
                                                    ConnectionAttempt = e.ConnectionAttempt,
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                }

                #endregion
                #region Группы расчетов

                {
                    #region >> Группы расчетов

                    // Balance groups are written before their items, which refer to them through
                    // BalanceGroupId.
                    foreach (var a in BalanceGroupDataContext.SettingsProviderAppData.BalanceGroups)
                    {
                        result.UpdateObject(new DbBalanceGroup(), new DbBalanceGroup(result.Session)
                        {
                            Id = (int)a.Id,
                            Name = a.Name,
                            Note = a.Note,
                        });
                    }

                    #endregion
                    #region >> Группы расчетов - Элементы

                    foreach (var a in BalanceGroupDataContext.SettingsProviderAppData.BalanceGroups)
                    {
                        if (a.Items != null)
                        {
                            foreach (var b in a.Items)
                            {
                                // ArchiveInterval is stored as total seconds, so a 15-minute
                                // interval becomes 900. Groups with a null Items collection are
                                // skipped.
                                result.UpdateObject(new DbBalanceGroupItem(), new DbBalanceGroupItem(result.Session)
                                {
                                    Id = b.Id,
                                    BalanceGroupId = (int)a.Id,
                                    Name = b.Name,
                                    Note = b.Note,
                                    ArchiveInterval = b.ArchiveInterval.TotalSeconds,
                                    DelayedMinutes = b.DelayedMinutes
                                });
                            }
                        }
                    }

                    #endregion
                }

                #endregion
                // The filled object becomes the task's result.
                return result;
}
        );
        }

        /// <summary>
        /// Locates the script and dump files next to the executing assembly and uses them according
        /// to the export type; the variant decides which files are named.
        /// </summary>
        public override void ExportTable(ExportTableType exportTableType, string variant)
        {
            // Passing the location through Uri.LocalPath turns it into a plain file-system path
            // before its directory is taken.
            var path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().Location).LocalPath);
            string scriptFileName = null, dumpFile = null;

            // EXPORT_FULL names the full scheme script and the dump file. EXPORT_INIT names only
            // the init script. Any other variant leaves both null.
            switch (variant)
            {
                case EXPORT_FULL:
                    scriptFileName = Path.Combine(path, "sp4_full_scheme.sql");
                    dumpFile = Path.Combine(path, "obvato.bak");
                    break;
                case EXPORT_INIT:
                    scriptFileName = Path.Combine(path, "sp4_init_scheme.sql");
                    break;
            }

            switch (exportTableType)
            {
                // ExternalBase and Scheme both run the same script chosen by the variant.
                case ExportTableType.ExternalBase:
                    ExecuteSqlFile(scriptFileName);
                    break;

                case ExportTableType.Scheme:
                    ExecuteSqlFile(scriptFileName);
                    break;

                // The Data case only checks that the dump file exists and throws
                // ArgumentNullException if it does not. File.Exists returns false for null, so
                // this also throws whenever the variant left dumpFile null.
                case ExportTableType.Data:
                    {
                        if (!File.Exists(dumpFile))
                            throw new ArgumentNullException("не найден файл с данными mssql");
                    }

                    break;
            }
        }


    }
}
