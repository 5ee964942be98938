/*
 * Connects to a source project database and its archive database, turns the project into an export
 * model, counts archive rows and loads them into DataTables. TryConnect opens the project and
 * archive data stores and must succeed before the other methods, which all read through those two
 * fields; CloseConnections releases them. LoadConfiguration builds groups, devices, settings and
 * candidate archive channels from project rows. UpdateArchiveRowCounts then keeps channels whose
 * source tables exist and records their row counts in the job's time range, and
 * BuildArchiveDataTable reads one channel, optionally one page at a time, merging its source
 * tables into one keyed table with the same time filter from BuildTimeCriteria.
 */
namespace DataSync.Import {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.Xpo.DB;
    using DevExpress.Xpo.Metadata;
    using ExternalModel;
    using ObvaTo.External.ObvaTo3;

    internal partial class ExternalSettingsImporter : ExternalConnectionBase<ExternalConnectionSettingsObvaTo3> {
        #region Fields

        /// <summary>
        /// Project database store; set by TryConnect and used for every project query.
        /// </summary>
        private IDataStore spDataConnection;
        /// <summary>
        /// Archive database store; it is the same object as the project store when both connection
        /// strings match, and stays null when no archive connection string is given.
        /// </summary>
        private IDataStore spArcConnection;
        /// <summary>
        /// True when archive data can be read: the stores are shared, or the separate archive
        /// database lists at least one table.
        /// </summary>
        internal bool ArchiveStoreInUse;

        #endregion Fields

        #region Constructors

        internal ExternalSettingsImporter(ExternalConnectionSettingsObvaTo3 settings)
            : base(settings) {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Opens and checks the stores for the two server source types and SQL Server; any other
        /// source type opens nothing and still returns true. The project is rejected with an
        /// InvalidOperationException when the equipment type table is missing, has no row with id
        /// 96, or any of five required tables is absent. Cancellation exceptions always propagate;
        /// other failures propagate only when ex is true and otherwise give false. Stores opened
        /// before a failure stay in the fields until CloseConnections.
        /// </summary>
        protected override bool TryConnect(bool ex) {
            try {
                var spSourceType = GetConnectionSettings().SourceType;
                switch (spSourceType) {
                    case ObvaTo3SourceTypeEnum.SiServer:
                    case ObvaTo3SourceTypeEnum.SpServer:
                    case ObvaTo3SourceTypeEnum.MsSqlServer: {
                            // The normalised project string is kept so the archive string can be
                            // compared with it below.
                            string dbSpCs = ObvaTo.Data.VspDataHelper.GetConnectionString(GetConnectionSettings().GetProjectConnectionString());
                            spDataConnection = ObvaTo.Data.VspDataHelper.GetConnectionProvider(dbSpCs, AutoCreateOption.None, true);
                            if (GetConnectionSettings().GetArchiveConnectionString() != null) {
                                // When both strings point to the same database, one store serves
                                // both roles and no second connection is opened.
                                if (ObvaTo.Data.VspDataHelper.GetConnectionString(GetConnectionSettings().GetArchiveConnectionString()) == dbSpCs) {
                                    spArcConnection = spDataConnection;
                                } else {
                                    spArcConnection = ObvaTo.Data.VspDataHelper.GetConnectionProvider(ObvaTo.Data.VspDataHelper.GetConnectionString(GetConnectionSettings().GetArchiveConnectionString()), AutoCreateOption.None, true);
                                }
                            }
                            var dict = new ReflectionDictionary();
                            ObvaTo.Data.VspDataHelper.CreateXPClasses(dict,
                                    typeof(DbSp3Node).Assembly,
                                    typeof(ObvaTo.Data.SpDef.DbEquipType).Assembly);
                            using (var dl = new SimpleDataLayer(dict, spDataConnection)) {
                                // With true as first argument XPO does not create the schema when
                                // the first table is missing and returns FirstTableNotExists,
                                // which is reported as an empty project.
                                var dr = dl.UpdateSchema(true, dict.GetClassInfo(typeof(DbSp3EquipType)));
                                if (dr == UpdateSchemaResult.FirstTableNotExists) {
                                    throw new InvalidOperationException("Проект модуля опроса пуст!");
                                }
                                using (var s = new Session(dl)) {
                                    if (s.Query<DbSp3EquipType>().FirstOrDefault(iii => iii.Id == 96) == null) {
                                        throw new InvalidOperationException("Проект модуля опроса пуст!");
                                    }
                                    ObvaTo.Data.IVspProviderSimple spData_Provider = (ObvaTo.Data.IVspProviderSimple)spDataConnection;
                                    var requiredTables = new List<DBTable>();
                                    requiredTables.Add(new DBTable(StringTable.Get(26004)));
                                    requiredTables.Add(new DBTable(StringTable.Get(3494)));
                                    requiredTables.Add(new DBTable(StringTable.Get(26016)));
                                    requiredTables.Add(new DBTable(StringTable.Get(26032)));
                                    requiredTables.Add(new DBTable(StringTable.Get(26064)));
                                    bool tablesExist = false;
                                    try {
                                        // CollectTablesToCreate returns the tables the store
                                        // lacks, so an empty result means all five exist. A
                                        // non-cancel error here is swallowed and leaves
                                        // tablesExist false, which then rejects the project.
                                        if (spData_Provider.CollectTablesToCreate(requiredTables).Cast<DBTable>().ToList().Count == 0) {
                                            tablesExist = true;
                                        }
                                    }
                                    catch (Exception ex3) {
                                        if (ObvaTo.VspCommonHelper.IsCancelException(ex3)) {
                                            throw;
                                        }
                                    }
                                    if (!tablesExist) {
                                        throw new InvalidOperationException("Проект модуля опроса пуст!");
                                    }
                                }
                            }
                        }
                        // Reached only for the source types that opened stores above.
                        if (spArcConnection != null) {
                            if (spDataConnection == spArcConnection) {
                                ArchiveStoreInUse = true;
                            } else {
                                //получение списка таблиц
                                var names = ((ConnectionProviderSql)spArcConnection).GetStorageTablesList(false);
                                ArchiveStoreInUse = (names != null && names.Length > 0);
                            }
                        } else {
                            ArchiveStoreInUse = false;
                        }
                        break;
                }
                return true;
            }
            catch (Exception ex2) {
                if (ObvaTo.VspCommonHelper.IsCancelException(ex2)) {
                    throw;
                }
                if (ex) {
                    throw;
                }
                return false;
            }
        }

        /// <summary>
        /// Closes each store that is set and clears its field, so a second call does nothing.
        /// </summary>
        protected override void CloseConnections() {
            if (spDataConnection != null) {
                ObvaTo.Data.VspDataHelper.CloseDataStoreConnection(spDataConnection);
                spDataConnection = null;
            }
            if (spArcConnection != null) {
                ObvaTo.Data.VspDataHelper.CloseDataStoreConnection(spArcConnection);
                spArcConnection = null;
            }
        }

        /// <summary>
        /// Builds the export model from the project database in a fixed order. Equipment types come
        /// from the job's project database first, then a single pseudo system node, connection
        /// groups and devices, because each later conversion looks up the earlier ones. After that
        /// it links devices behind external bus addresses, gathers archive nodes, candidate
        /// channels, serial numbers and type-specific fields per device, then fills missing serial
        /// numbers and marks duplicates. Progress is reported once at the start.
        /// </summary>
        internal override ArchiveExportData LoadConfiguration(ImportJob c) {
            var dict = new ReflectionDictionary();
            ObvaTo.Data.VspDataHelper.CreateXPClasses(dict,
                    typeof(DbSp3Node).Assembly,
                    typeof(ObvaTo.Data.SpDef.DbEquipType).Assembly);
            var res = new ArchiveExportData(this);
            // Equipment types are read in a unit of work on the job's project database, apart from
            // the source stores.
            using (Session projectSession = c.GetProjectDatabase().CreateUnitOfWork(false)) {
                // Only system types with a positive code are offered for matching in
                // ConvertEquipItem.
                foreach (var dbEquipType in projectSession.Query<ObvaTo.Data.SpDef.DbEquipType>().Where(iii => iii.IsSystem && iii.Code > 0)) {
                    res.AddEquipType(dbEquipType);
                }
            }
            using (DevExpress.Xpo.Helpers.BaseDataLayer spData_DataLayer = new SimpleDataLayer(dict, spDataConnection)) {
                using (var spData_Session = new Session(spData_DataLayer)) {
                    ObvaTo.Data.TableInfo tableInfo = null;
                    c.GetProgressReporter().SetProgress(string.Format(StringTable.Get(26090)));
                    var systemNode = new SystemNode {
                        Data = res,
                        Id = 1,
                        Name = "Pseudo Node"
                    };
                    // ConvertGrpConnItem attaches every group to the first system node, so this
                    // node must exist before any group is converted.
                    res.SystemNodes.Add(systemNode.Id, systemNode);
                    //---------------------------
                    var spData_GroupConnectionList = spData_Session.Query<DbSp3GroupConnection>().ToDictionary(r => r.Id, r => r);
                    var bannedGrpConnIds = new HashSet<int>();
                    foreach (var spData_GroupConnection in spData_GroupConnectionList.Values) {
                        // Groups with type 99999 are dropped together with every device that
                        // belongs to them.
                        if (spData_GroupConnection.Type != null && spData_GroupConnection.Type == 99999) {
                            bannedGrpConnIds.Add(spData_GroupConnection.Id);
                            continue;
                        }
                        var exGrpConnItem = ConvertGrpConnItem(res, spData_GroupConnection);
                        res.GroupConnections.Add(exGrpConnItem.Id, exGrpConnItem);
                        exGrpConnItem.SystemNode.GroupConnections.Add(exGrpConnItem);
                    }
                    // Devices are keyed by id so later steps can find a device's source row.
                    var spData_EquipList = spData_Session.Query<DbSp3Equip>().ToDictionary(r => r.Id);
                    foreach (var spData_Equip in spData_EquipList.Values) {
                        if (bannedGrpConnIds.Contains(spData_Equip.GroupConnectionId))
                            continue;
                        // A device whose group id has no group gets a placeholder group with that
                        // id and the device's name, because ConvertEquipItem reads the group with
                        // an indexer that throws on a missing key.
                        if (!res.GroupConnections.TryGetValue(spData_Equip.GroupConnectionId, out var exGrpConnItem)) {
                            exGrpConnItem = CreateSysInnerGrpConn(res);
                            exGrpConnItem.Id = spData_Equip.GroupConnectionId;
                            exGrpConnItem.Name = spData_Equip.Name;
                            res.GroupConnections.Add(exGrpConnItem.Id, exGrpConnItem);
                            exGrpConnItem.SystemNode.GroupConnections.Add(exGrpConnItem);
                        }
                        var exEquipItem = ConvertEquipItem(res, spData_Equip);
                        res.Equips.Add(exEquipItem.Id, exEquipItem);
                        exEquipItem.GroupConnection.Equips.Add(exEquipItem);
                    }
                    //-----------------------
                    //Отключаем если много датчиков
                    foreach (var exGrpConnItem in res.GroupConnections.Values) {
                        if (exGrpConnItem.IsAlone && exGrpConnItem.Equips.Count != 1) {
                            exGrpConnItem.IsAlone = false;
                        }
                    }
                    //-----------------------
                    foreach (var exGrpConnItem in res.GroupConnections.Values) {
                        if (spData_GroupConnectionList.TryGetValue(exGrpConnItem.Id, out var spData_GroupConnection)) {
                            // Groups of the listed types with an external bus address get one
                            // device that the other devices of the group point to through Equip.
                            // Types 5 and 11 get a new virtual bus device with the next free id
                            // and that address; the others reuse the first device at that address
                            // that has no Equip of its own. Every other device of the group
                            // without an Equip is then linked to it; if no device matches, nothing
                            // changes.
                            if (spData_GroupConnection.Type != null && spData_GroupConnection.ExternalBusAddress != null) {
                                var externalBusAddress = spData_GroupConnection.ExternalBusAddress.Value;
                                int groupType = spData_GroupConnection.Type.Value;
                                switch (groupType) {
                                    case 5:
                                    case 6:
                                    case 7:
                                    case 8:
                                    case 9:
                                    case 11:
                                    case 32:
                                    case 37:
                                    case 52: {
                                            IExternalEquip newEquipItem = null;
                                            if (groupType == 5 || groupType == 11) {
                                                var equipTypeBus = new IExternalEquip();
                                                equipTypeBus.SetDataSource(this);
                                                equipTypeBus.Data = res;
                                                equipTypeBus.GroupConnection = exGrpConnItem;
                                                equipTypeBus.Id = res.GetNextId(res.Equips.Keys);
                                                equipTypeBus.SourceEquipTypeId = 117;
                                                equipTypeBus.EquipType = res.EquipTypes.Values.First(tt => tt.Code == ObvaTo.Data.EquipTypeCodeEnum.SpBus);
                                                equipTypeBus.BusAddress = externalBusAddress;
                                                equipTypeBus.Name = equipTypeBus.EquipType.Name;
                                                // The virtual device's serial number is built from
                                                // its new id, for example id 42 gives "SZ 42:0".
                                                equipTypeBus.SerialNumber = "SZ " + equipTypeBus.Id + ":0";
                                                equipTypeBus.SetIsVirtual(true);
                                                res.Equips.Add(equipTypeBus.Id, equipTypeBus);
                                                exGrpConnItem.Equips.Add(equipTypeBus);
                                                newEquipItem = equipTypeBus;
                                            } else {
                                                newEquipItem = exGrpConnItem.Equips.FirstOrDefault(ei => ei.BusAddress == externalBusAddress && ei.Equip == null);
                                            }
                                            if (newEquipItem != null) {
                                                foreach (IExternalEquip oldEquipItem in exGrpConnItem.Equips) {
                                                    if (oldEquipItem != newEquipItem && oldEquipItem.Equip == null) oldEquipItem.Equip = newEquipItem;
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    //-----------------------
                    var allArchiveTypes = new ObvaTo.Data.ArchiveTypeEnum[] { ObvaTo.Data.ArchiveTypeEnum.Day, ObvaTo.Data.ArchiveTypeEnum.Hour };
                    var spNodeList = spData_Session.Query<DbSp3Node>().ToList();
                    // The list is discarded; only the loading of these rows into the session
                    // remains.
                    spData_Session.Query<DbSp3NodeDop>().ToList();
                    foreach (var exEquipItem in res.Equips.Values) {
                        if (exEquipItem.EquipType == null) continue;
                        // Devices with an error code of 0 or more get no channels or node data.
                        if (((int)exEquipItem.GetErrorCode()) >= 0) continue;
                        if (!spData_EquipList.TryGetValue(exEquipItem.Id, out var spData_Equip)) continue;
                        var nodesEquip = spNodeList.Where(nn => nn.EquipId == exEquipItem.Id).ToArray();

                        #region Add
                        var equipTable = new EquipSettingsContext();
                        equipTable.Equip = exEquipItem;
                        equipTable.SetSourceEquip(spData_Equip);
                        // Source types 48 and 56 can have two nodes, picked by IntUnitCode1 0 and
                        // 1 and added with indexes 1 and 2; other types use only the first node,
                        // with index 0.
                        if(exEquipItem.SourceEquipTypeId == 48 || exEquipItem.SourceEquipTypeId == 56) {
                            var spNodes = new DbSp3Node[2];
                            spNodes[0] = nodesEquip.FirstOrDefault(nn => nn.IntUnitCode1 == 0);
                            spNodes[1] = nodesEquip.FirstOrDefault(nn => nn.IntUnitCode1 == 1);

                            if(spNodes.Count(nn => nn != null) >= 1) {
                                if(!ObvaTo.StringHelper.IsNullOrWhiteSpace(equipTable.GetSourceEquip().Label)) {
                                    // The device label's number is used to recognise node labels
                                    // of the form number:1 or number:2; when one matches, the
                                    // device label becomes the serial number. Example: if the
                                    // device label yields "123", a node label yielding "123:2"
                                    // matches.
                                    string uint32str = ObvaTo.VspCommonHelper.TryGetUInt32String(equipTable.GetSourceEquip().Label);
                                    foreach(var it in spNodes.Where(nn => nn != null && !ObvaTo.StringHelper.IsNullOrWhiteSpace(nn.Label))) {
                                        if(ObvaTo.VspCommonHelper.TryGetUInt32String(it.Label) == (uint32str + ":1") || ObvaTo.VspCommonHelper.TryGetUInt32String(it.Label) == (uint32str + ":2")) {
                                            exEquipItem.SerialNumber = equipTable.GetSourceEquip().Label;
                                            break;
                                        }
                                    }
                                    // Fallback: when the device number ends with digit ii+1 and
                                    // the node label ends with the same digit, the node label
                                    // without its last character becomes the serial number; a
                                    // later node overwrites an earlier match.
                                    if(ObvaTo.StringHelper.IsNullOrWhiteSpace(exEquipItem.SerialNumber)) {
                                        for(int ii = 0; ii < spNodes.Length; ii++) {
                                            if(uint32str.EndsWith((ii + 1).ToString()) && spNodes[ii] != null && spNodes[ii].Label != null && spNodes[ii].Label.EndsWith((ii + 1).ToString())) {
                                                exEquipItem.SerialNumber = spNodes[ii].Label.Substring(0, spNodes[ii].Label.Length - 1);
                                            }
                                        }
                                    }
                                }
                                for(int ji = 0; ji < spNodes.Length; ji++) {
                                    if(spNodes[ji] != null) {
                                        equipTable.GetNodes().Add(new ArchiveNodeRef(ji + 1, spNodes[ji], null));
                                    }
                                }
                            }
                        }
                        else {
                            //Для одного порта может быть несколько узлов, пока выбираем первый
                            if(nodesEquip.Length > 0) {
                                equipTable.GetNodes().Add(new ArchiveNodeRef(0, nodesEquip[0], null));
                            }
                        }

                        // For each node and for day and hour, one channel per device and archive
                        // table is reused or created, and each distinct source table name is added
                        // once, so nodes sharing a table do not duplicate sources.
                        if(equipTable.GetNodes().Count > 0) {
                            foreach(var spNode in equipTable.GetNodes()) {
                                foreach(var archiveType in allArchiveTypes) {
                                    // A blank day or hour table name skips that archive type for
                                    // this node.
                                    var tableName = archiveType == ObvaTo.Data.ArchiveTypeEnum.Day ? spNode.Node.TableNameDay : spNode.Node.TableNameHour;
                                    if(ObvaTo.StringHelper.IsNullOrWhiteSpace(tableName)) {
                                        continue;
                                    }
                                    // The archive table definition comes from the device's
                                    // equipment type; a type without one for this archive type
                                    // gets no channel.
                                    tableInfo = exEquipItem.EquipType.GetDbPartiallyVspEquipType().FindArchiveTable(archiveType);
                                    if(tableInfo == null) {
                                        continue;
                                    }
                                    var archiveTableCfgItem = res.GetCandidateTables().FirstOrDefault(tt => tt.Equip == exEquipItem && tt.GetTableInfo() == tableInfo);
                                    if(archiveTableCfgItem == null) {
                                        archiveTableCfgItem = new ArchiveChannel();
                                        archiveTableCfgItem.Data = res;
                                        archiveTableCfgItem.SetDataSource(this);
                                        archiveTableCfgItem.Equip = exEquipItem;
                                        archiveTableCfgItem.SetTableType(ObvaTo.Data.ArchiveTableTypeEnum.MainCopy);
                                        archiveTableCfgItem.SetTableInfo(tableInfo);
                                        res.GetCandidateTables().Add(archiveTableCfgItem);
                                    }
                                    var tableCfgField = archiveTableCfgItem.GetSources().FirstOrDefault(tt => tt.TableName == tableName);
                                    if(tableCfgField == null) {
                                        // The source keeps the node reference index, which
                                        // GetSpFieldInfoByMappingName uses in captions for source
                                        // types 48 and 56.
                                        tableCfgField = new ArchiveTableSource(tableName, spNode.GetIndex());
                                        archiveTableCfgItem.GetSources().Add(tableCfgField);
                                    }
                                }
                            }
                            // Without a serial number yet, the first node with a non-blank label
                            // supplies it.
                            if(ObvaTo.StringHelper.IsNullOrWhiteSpace(exEquipItem.SerialNumber)) {
                                foreach(var pp in equipTable.GetNodes()) {
                                    if(!ObvaTo.StringHelper.IsNullOrWhiteSpace(pp.Node.Label)) {
                                        exEquipItem.SerialNumber = pp.Node.Label;
                                        break;
                                    }
                                }
                            }
                        }

                        // Type-specific fixes: type 60 replaces a bus address of 0 or 1 with a
                        // property value of at least 1, and types 94, 110, 67 and 70 take a
                        // missing password from StrUnitCode1.
                        switch(equipTable.Equip.SourceEquipTypeId) {
                            case 60:
                                if(equipTable.Equip.BusAddress == 0 || equipTable.Equip.BusAddress == 1) {
                                    int intValue;
                                    if((intValue = GetIntFromNodes(equipTable, StringTable.Get(18660))) >= 1) {
                                        equipTable.Equip.BusAddress = intValue;
                                    }
                                }
                                break;
                            case 94:
                            case 110:
                            case 67:
                            case 70:
                                if(ObvaTo.StringHelper.IsNullOrWhiteSpace(equipTable.Equip.Password)) {
                                    if(!ObvaTo.StringHelper.IsNullOrWhiteSpace(equipTable.GetSourceEquip().StrUnitCode1)) {
                                        equipTable.Equip.Password = equipTable.GetSourceEquip().StrUnitCode1;
                                    }
                                }
                                break;
                        }
                        // Devices with no nodes fall back to the source row label.
                        if(equipTable.GetNodes().Count == 0 && ObvaTo.StringHelper.IsNullOrWhiteSpace(exEquipItem.SerialNumber) && spData_EquipList.TryGetValue(exEquipItem.Id, out var spData_Equip_) && !ObvaTo.StringHelper.IsNullOrWhiteSpace(spData_Equip_.Label)) {
                            exEquipItem.SerialNumber = spData_Equip_.Label;
                        }
                        #endregion
                    }
                    //-----------------------
                    foreach (var exEquipItem in res.Equips.Values) {
                        // Any device still without a serial number gets a synthetic one: "SZ
                        // label:0" from the source label, else "SZ id:0" from the source id.
                        if (ObvaTo.StringHelper.IsNullOrWhiteSpace(exEquipItem.SerialNumber)) {
                            if (spData_EquipList.TryGetValue(exEquipItem.Id, out var spData_Equip) && !ObvaTo.StringHelper.IsNullOrWhiteSpace(spData_Equip.Label)) {
                                exEquipItem.SerialNumber = "SZ " + spData_Equip.Label + ":0";
                            }
                            else {
                                exEquipItem.SerialNumber = "SZ " + spData_Equip.Id + ":0";
                            }
                        }
                    }
                    //-----------------------
                    foreach (var uu in res.Equips.Values.GroupBy(it => it.EquipType)) {
                        var serialNumberType = uu.Key.GetDbPartiallyVspEquipType() == null ? ObvaTo.Data.EquipSerialNumberTypeEnum.Default : uu.Key.GetDbPartiallyVspEquipType().SerialNumberType;
                        foreach (var vv in uu.GroupBy(it => it.SerialNumber, new ObvaTo.Data.SerialNumberEqualityComparer(serialNumberType))) {
                            if (vv.Count() > 1) {
                                foreach (var ww in vv) {
                                    if ((int)ww.GetErrorCode() <= 0) {
                                        ww.SetError(ObvaTo.Data.ErrorEnum.SerialNumberNotUnique);
                                    }
                                }
                            }
                        }
                    }
                    //-----------------------
                }
            }
            return res;
        }

        /// <summary>
        /// Builds the time filter for an archive source table from the job's poll time base. A
        /// depth gives only a lower bound, an interval gives both bounds, bounds outside the
        /// ArchiveTimeStamp range are dropped, and with neither bound null is returned. The upper
        /// bound is the time stamp after the end's period with a strict less-than, so the end's own
        /// period is included.
        /// </summary>
        internal CriteriaOperator BuildTimeCriteria(ImportJob c, ArchiveChannel exTable, XPClassInfo ci) {
            var spField = new OperandProperty(StringTable.Get(8828));
            DateTime? timeBegin = null, timeEnd = null;
            if (c.GetErrorLog().GetPollTimeBase() != null) {
                if (c.GetErrorLog().GetPollTimeBase() is ObvaTo.Data.PollDataTimeDepth) {
                    // Example: a depth of 3 days run on the 10th gives a start at midnight on the
                    // 7th.
                    timeBegin = DateTime.Now.Date - ((ObvaTo.Data.PollDataTimeDepth)c.GetErrorLog().GetPollTimeBase()).Depth;
                }
                else {
                    // Any base that is not a depth is read as an interval with a start and an end.
                    timeBegin = ((ObvaTo.Data.PollDataTimeInterval)c.GetErrorLog().GetPollTimeBase()).TimeStart;
                    timeEnd = ((ObvaTo.Data.PollDataTimeInterval)c.GetErrorLog().GetPollTimeBase()).TimeEnd;
                }
            }

            CriteriaOperator cr = null;
            if (timeBegin != null && ObvaTo.Data.ArchiveTimeStamp.MinTimeValue <= timeBegin.Value && timeBegin.Value <= ObvaTo.Data.ArchiveTimeStamp.MaxTimeValue) {
                ObvaTo.Data.ArchiveTimeStamp timeStampBegin = new ObvaTo.Data.ArchiveTimeStamp(exTable.GetTableInfo().Span, timeBegin.Value, null);
                // Tables with a LoadStore integrator start one period earlier, unless that would
                // go below the period after the minimum time stamp.
                if (exTable.GetTableInfo().Integrators.Any(cfg => cfg.Type == ObvaTo.Data.TableIntegratorTypeEnum.LoadStore)) {
                    var minTimeStampAllowed = new ObvaTo.Data.ArchiveTimeStamp(exTable.GetTableInfo().Span, ObvaTo.Data.ArchiveTimeStamp.MinTimeValue, null);
                    minTimeStampAllowed++;
                    if (timeStampBegin >= minTimeStampAllowed) timeStampBegin--;
                }
                // The lower bound compares the time column with the start stamp's Time value using
                // greater-or-equal.
                CriteriaOperator crTmp = new BinaryOperator(spField, new ConstantValue(timeStampBegin.Time), BinaryOperatorType.GreaterOrEqual);
                if (cr != null) {
                    cr = CriteriaOperator.And(cr, crTmp);
                }
                else {
                    cr = crTmp;
                }
            }
            if (timeEnd != null && ObvaTo.Data.ArchiveTimeStamp.MinTimeValue <= timeEnd.Value && timeEnd.Value <= ObvaTo.Data.ArchiveTimeStamp.MaxTimeValue) {
                ObvaTo.Data.ArchiveTimeStamp timeStampEnd = new ObvaTo.Data.ArchiveTimeStamp(exTable.GetTableInfo().Span, timeEnd.Value, null);
                timeStampEnd++;
                CriteriaOperator crTmp = new BinaryOperator(spField, new ConstantValue(timeStampEnd.ToInt()), BinaryOperatorType.Less);
                if (cr != null) {
                    cr = CriteriaOperator.And(cr, crTmp);
                }
                else {
                    cr = crTmp;
                }
            }
            return cr;
        }

        /// <summary>
        /// Turns candidate channels into import tables with row counts. A channel is considered
        /// only when it comes from this importer, its device is selected with error code -1, and
        /// its archive type was requested. Source tables that do not exist are removed from the
        /// channel; a channel with any left gets the next id, an Rx record holding its counted
        /// rows, and is added to the export data and its device. Progress is reported as the
        /// percentage of candidate channels handled.
        /// </summary>
        internal override void UpdateArchiveRowCounts(ImportJob c) {
            ArchiveExportData exData = c.ExternalData;
            // Tables are reset only when the export data came from this importer.
            if (exData.GetDataSource() == this) {
                exData.ResetTables();
            }

            var dict = new ReflectionDictionary();
            ObvaTo.Data.VspDataHelper.CreateXPClasses(dict,
                    typeof(DbSp3Node).Assembly,
                    typeof(ObvaTo.Data.SpDef.DbEquipType).Assembly);
            // Counting reads the archive store, which TryConnect must have set.
            using (DevExpress.Xpo.Helpers.BaseDataLayer spArc_DataLayer = new SimpleDataLayer(dict, spArcConnection)) {
                ObvaTo.Data.IVspProviderSimple spArc_Provider = (ObvaTo.Data.IVspProviderSimple)spArcConnection;
                using (var spArc_Session = new Session(spArc_DataLayer)) {
                    //---------------------------------
                    int rowTotal = 0; //Строк общее
                    int percentCurrent = 0, percentNew = 0; //Процент текущий, процент новый

                    // One-element list reused for every existence check.
                    var dbTableArray = new List<DBTable>(1);
                    dbTableArray.Add(null);
                    foreach (var exTable in exData.GetCandidateTables()) {
                        if (exTable.GetDataSource() == this && exTable.Equip != null && exTable.Equip.IsSelected() && ((int)exTable.Equip.GetErrorCode()) == -1) {
                            ObvaTo.Data.ArchiveTypeEnum spTableType = exTable.GetTableInfo().GetArchiveType();
                            if (c.GetErrorLog().GetArchiveTypes().Contains(spTableType)) {
                                int existRowCount = 0;
                                // Iterates over a copy so sources can be removed inside the loop.
                                foreach (var spFieldItem in exTable.GetSources().ToArray()) {
                                    bool exist = false;
                                    // exist is set as soon as the table is found, so an error
                                    // while counting keeps the source but adds no rows, while an
                                    // error before that removes it. A cancellation exception is
                                    // rethrown, and a cancelled job ends the whole method early.
                                    try {
                                        dbTableArray[0] = new DBTable(spFieldItem.TableName);
                                        if (spArc_Provider.CollectTablesToCreate(dbTableArray).Cast<DBTable>().ToList().Count == 0) {
                                            exist = true;
                                            DBTable dbTable = spArc_Provider.GetDBTableFromBase(spFieldItem.TableName);
                                            XPClassInfo xPClassInfo = ObvaTo.Data.XPDictionaryExtensions.CreateXPClassInfoByTable<XPLiteObject>(dict, dbTable);

                                            var os = new CriteriaOperatorCollection();
                                            // Counts rows of the time column within the job's
                                            // range; only an int result is added.
                                            os.Add(new AggregateOperand(null, new OperandProperty(StringTable.Get(8828)), Aggregate.Count, null));
                                            var cr = BuildTimeCriteria(c, exTable, xPClassInfo);
                                            var list = spArc_Session.SelectData(xPClassInfo, os, cr, null, null, false, 0, 0, null);
                                            if (list != null && list.Count == 1 && list[0] != null && list[0].Length == 1) {
                                                var count = list[0][0];
                                                if (count is int) {
                                                    existRowCount += (int)count;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex) {
                                        if (ObvaTo.VspCommonHelper.IsCancelException(ex)) {
                                            throw;
                                        }
                                        if (c.GetCancellation() != null && c.GetCancellation().Cancel) {
                                            //Завершаем
                                            return;
                                        }
                                    }
                                    if (!exist) {
                                        exTable.GetSources().Remove(spFieldItem);
                                    }
                                }
                                if (exTable.GetSources().Count > 0) {
                                    // For source types 48 and 56 with both sources the summed
                                    // count is halved, for example 120 and 120 give 120. Hourly
                                    // Pramer503, 513 and 513_4m counts are doubled because
                                    // BuildArchiveDataTable writes two half-hour rows per source
                                    // row for them.
                                    if (exTable.Equip.SourceEquipTypeId == 48 || exTable.Equip.SourceEquipTypeId == 56) {
                                        if (exTable.GetSources().Count == 2 && existRowCount > 0) {
                                            existRowCount /= 2;
                                        }
                                    }
                                    else if (exTable.Equip.EquipType.Code == ObvaTo.Data.EquipTypeCodeEnum.Pramer503 || exTable.Equip.EquipType.Code == ObvaTo.Data.EquipTypeCodeEnum.Pramer513 || exTable.Equip.EquipType.Code == ObvaTo.Data.EquipTypeCodeEnum.Pramer513_4m) {
                                        if (spTableType == ObvaTo.Data.ArchiveTypeEnum.Hour) {
                                            existRowCount *= 2;
                                        }
                                    }
                                    // Ids are assigned only to channels that are kept.
                                    exTable.Id = exData.GetNextId(exData.EquipTables.Keys);
                                    exTable.AddRecord(true);
                                    exTable.SetRx(new ArchiveTableSettings());
                                    exTable.GetRx().ExistRowCount = existRowCount;
                                    exData.EquipTables.Add(exTable.Id, exTable);
                                    exTable.Equip.GetEquipTables().Add(exTable);
                                }
                            }
                        }
                        rowTotal++;
                        if (c.GetProgressReporter() != null) {
                            // Every candidate counts toward progress, skipped ones included; the
                            // message is sent only when the whole percentage changes, e.g. 1 of 3
                            // gives 33.
                            percentNew = (rowTotal * 100) / exData.GetCandidateTables().Count;
                            if (percentNew != percentCurrent) {
                                c.GetProgressReporter().SetProgress(string.Format("Работа с БД, добавление таблиц ({0}%)", percentCurrent = percentNew));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one archive channel into a DataTable whose columns follow the target main-copy
        /// class and whose key is device id plus time stamp. Source tables are merged: each target
        /// column is filled by the first source that has a matching or derived column, and rows
        /// with the same key from different sources fill the same DataTable row. When part is given
        /// and RowsAtPart is positive, each source is read one page at a time in time order.
        /// Non-channel input returns null, as does a linked column without a target field.
        /// </summary>
        protected override DataTable BuildArchiveDataTable(ImportJob c, ArchiveQuery tableInfo, int? part) {
            DataTable dTable = null;
            ArchiveChannel spTable = null;
            var dict = new ReflectionDictionary();
            ObvaTo.Data.VspDataHelper.CreateXPClasses(dict,
                    typeof(DbSp3Node).Assembly,
                    typeof(ObvaTo.Data.SpDef.DbEquipType).Assembly);
            using (DevExpress.Xpo.Helpers.BaseDataLayer spArc_DataLayer = new SimpleDataLayer(dict, spArcConnection)) {
                ObvaTo.Data.IVspProviderSimple spArc_Provider = (ObvaTo.Data.IVspProviderSimple)spArcConnection;
                using (var spArc_Session = new Session(spArc_DataLayer)) {
                    if (tableInfo is ArchiveChannel) {
                        spTable = (ArchiveChannel)tableInfo;
                        var xPClassInfo = spTable.GetTableInfo().GetXPClassInfo(spArc_Session, ObvaTo.Data.ArchiveTableTypeEnum.MainCopy);
                        // Every simple mapped member of the target class becomes a field group
                        // keyed by its mapping name.
                        var spPropertyAllKeys = xPClassInfo.Members.Where(ff => ff.MappingField != null && ff.SubMembers.Count == 0).ToList();
                        var notNullFields = ObvaTo.Data.VspDataHelper.GetNotNullFiledNames(xPClassInfo);
                        var mapSpMemberToDt = new Dictionary<string, FieldInfoGroup>();
                        foreach (var it in spPropertyAllKeys) {
                            if (!mapSpMemberToDt.TryGetValue(it.MappingField, out var spStoreKeyField)) {
                                spStoreKeyField = new FieldInfoGroup();
                                mapSpMemberToDt.Add(it.MappingField, spStoreKeyField);
                            }
                            spStoreKeyField.SetKeyMember(it);
                        }
                        foreach (var spFieldItem in spTable.GetSources()) {
                            var spTableForColumns = spArc_Provider.GetDBTableFromBase(spFieldItem.TableName);
                            // The time column is left out of the matching because it is always
                            // selected first.
                            var spPropertyKeys = 
                                ObvaTo.Data.XPDictionaryExtensions.CreateXPClassInfoByTable<DevExpress.Xpo.XPLiteObject>(dict, spTableForColumns).Members
                                    .Where(ff => ff.SubMembers.Count == 0 && ff.MappingField != null && ff.MappingField != StringTable.Get(8828)).ToList();
                            foreach (var keyField in spPropertyKeys) {
                                // A source column with no same-named target goes through
                                // CreateDerivedDataSourceInfo: disabled ones are skipped, linked
                                // ones must resolve to an existing group, and others get a new
                                // group without key member, which gets no DataTable column.
                                if (!mapSpMemberToDt.TryGetValue(keyField.MappingField, out var dtSpStoreKeyField)) {
                                    var derivedInfo = CreateDerivedDataSourceInfo(spTable, spFieldItem, mapSpMemberToDt, keyField.MappingField);
                                    if (!derivedInfo.IsEnabled()) continue;
                                    if (derivedInfo.IsLinked()) {
                                        dtSpStoreKeyField = derivedInfo.GetFieldInfo();
                                        if (dtSpStoreKeyField == null) {
                                            spTable.SetError(ObvaTo.Data.ErrorEnum.Sp3_InternalErrorCtoCodeNotFound);
                                            return null;
                                        }
                                    }
                                    else {
                                        dtSpStoreKeyField = new FieldInfoGroup();
                                        mapSpMemberToDt.Add(keyField.MappingField, dtSpStoreKeyField);
                                    }
                                }
                                // The first source offering a column keeps it; later sources with
                                // the same column are ignored.
                                if (dtSpStoreKeyField.GetSourceMember() == null) {
                                    dtSpStoreKeyField.SetSourceMember(keyField);
                                    dtSpStoreKeyField.SetSource(spFieldItem);
                                }
                            }
                        }

                        // The table is named after the channel's main-copy archive table.
                        dTable = new DataTable(ObvaTo.Data.EquipTypeInfo.GetArchiveTableName(spTable.GetTableInfo(), ObvaTo.Data.ArchiveTableTypeEnum.MainCopy));
                        var spPropertyKeyDataKeys = new List<ColumnBinding>();
                        ColumnBinding equipIdKey, timeStampKey;
                        spPropertyKeyDataKeys.Add(equipIdKey = new ColumnBinding(ObvaTo.Data.SpData.DbBaseArchive.Fields.EquipId.PropertyName));
                        spPropertyKeyDataKeys.Add(timeStampKey = new ColumnBinding(ObvaTo.Data.SpData.DbBaseArchive.Fields.TimeStamp.PropertyName));
                        foreach (var kvp in mapSpMemberToDt) {
                            if (kvp.Value.GetKeyMember() == null) continue;
                            DataColumn dataKey;
                            int? stringSize = null;
                            // Strings and byte arrays keep their size (-1 when no SizeAttribute)
                            // in an extended property and take nullability from the target's
                            // not-null list; nullable value types allow null, other value types do
                            // not.
                            if (kvp.Value.GetKeyMember().MemberType == typeof(string) || kvp.Value.GetKeyMember().MemberType == typeof(byte[])) {
                                var sizeAttribute = kvp.Value.GetKeyMember().GetAttributeInfo(typeof(SizeAttribute)) as SizeAttribute;
                                stringSize = sizeAttribute != null ? sizeAttribute.Size : -1;
                                dataKey = new DataColumn(kvp.Value.GetKeyMember().MappingField, kvp.Value.GetKeyMember().MemberType);
                                dataKey.AllowDBNull = !notNullFields.Contains(kvp.Value.GetKeyMember().MappingField);
                            }
                            else {
                                Type nullV;
                                if ((nullV = Nullable.GetUnderlyingType(kvp.Value.GetKeyMember().MemberType)) != null) {
                                    dataKey = new DataColumn(kvp.Value.GetKeyMember().MappingField, nullV);
                                    dataKey.AllowDBNull = true;
                                }
                                else {
                                    dataKey = new DataColumn(kvp.Value.GetKeyMember().MappingField, kvp.Value.GetKeyMember().MemberType);
                                    dataKey.AllowDBNull = false;
                                }
                            }

                            if (stringSize != null) {
                                dataKey.ExtendedProperties[StringTable.Get(16304)] = stringSize.Value.ToString();
                            }
                            if (!dataKey.AllowDBNull) {
                                dataKey.ExtendedProperties[StringTable.Get(16316)] = true;
                            }
                            dTable.Columns.Add(dataKey);
                            kvp.Value.SetColumn(dataKey);
                            kvp.Value.SetOrdinal(dataKey.Ordinal);
                            ColumnBinding keyBinding;
                            // Columns whose key member name matches the equip id or time stamp
                            // binding become primary key columns, in the order the bindings were
                            // added.
                            if ((keyBinding = spPropertyKeyDataKeys.FirstOrDefault(xx => xx.GetName() == kvp.Value.GetKeyMember().Name)) != null) {
                                keyBinding.SetColumn(dataKey);
                            }
                        }
                        if (spPropertyKeyDataKeys.Count > 0) {
                            // The primary key lets Rows.Find merge rows by device and time below.
                            var ddd = new DataColumn[spPropertyKeyDataKeys.Count];
                            for (int ii = 0; ii < spPropertyKeyDataKeys.Count; ii++) {
                                spPropertyKeyDataKeys[ii].SetKeyOrder(ii);
                                ddd[ii] = spPropertyKeyDataKeys[ii].GetColumn();
                            }
                            dTable.PrimaryKey = ddd;
                        }

                        List<object[]> needOrderBy = null;
                        dTable.BeginLoadData();
                        foreach (var spFieldItem in spTable.GetSources()) {
                            // This class info was created on the same dictionary by the column
                            // scan above, so that scan must run first.
                            var xpInfo = dict.GetClassInfo("", spFieldItem.TableName);

                            var spPropertyFake = new OperandProperty(StringTable.Get(8828));
                            var selectParams = new CriteriaOperatorCollection();
                            // The time column is always at select index 0; each mapped member from
                            // this source gets the next index.
                            selectParams.Add(spPropertyFake);
                            foreach (var kvp in mapSpMemberToDt) {
                                if (kvp.Value.GetSource() == spFieldItem && kvp.Value.GetSourceMember() != null) {
                                    kvp.Value.SetSelectIndex(selectParams.Count);
                                    selectParams.Add(new OperandProperty(kvp.Value.GetSourceMember().MappingField));
                                }
                                // When the source stores the signed or unsigned counterpart of the
                                // target's type, a converter is attached for sbyte/byte,
                                // ushort/short, int/uint and long/ulong; other mismatches get
                                // none.
                                if (kvp.Value.GetSourceMember() != null && kvp.Value.GetSourceMember().MemberType != null && kvp.Value.GetKeyMember() != null && kvp.Value.GetKeyMember().MemberType != null) {
                                    Type valueType = Nullable.GetUnderlyingType(kvp.Value.GetKeyMember().MemberType);
                                    if (valueType == null) {
                                        valueType = kvp.Value.GetKeyMember().MemberType;
                                    }
                                    if (kvp.Value.GetSourceMember().MemberType != valueType) {
                                        if (kvp.Value.GetSourceMember().MemberType == typeof(sbyte) && valueType == typeof(byte)) {
                                            kvp.Value.SetConverter(new ObvaTo.Data.ByteToSByteValueConverter());
                                        }
                                        else if (kvp.Value.GetSourceMember().MemberType == typeof(ushort) && valueType == typeof(short)) {
                                            kvp.Value.SetConverter(new ObvaTo.Data.UInt16ToInt16ValueConverter());
                                        }
                                        else if (kvp.Value.GetSourceMember().MemberType == typeof(int) && valueType == typeof(uint)) {
                                            kvp.Value.SetConverter(new ObvaTo.Data.UInt32ToInt32ValueConverter());
                                        }
                                        else if (kvp.Value.GetSourceMember().MemberType == typeof(long) && valueType == typeof(ulong)) {
                                            kvp.Value.SetConverter(new ObvaTo.Data.UInt64ToInt64ValueConverter());
                                        }
                                    }
                                }
                            }

                            // The target class must have the time, property and row version store
                            // fields, or these indexers throw.
                            var dtStoreFieldTime = mapSpMemberToDt[ObvaTo.Data.SpData.DbBaseArchive.StoreFields.Time];
                            var dtStoreFieldProperty = mapSpMemberToDt[ObvaTo.Data.SpData.DbBaseArchive.StoreFields.Property];
                            var dtStoreFieldRowVersion = mapSpMemberToDt[ObvaTo.Data.SpData.DbBaseArchive.StoreFields.RowVersion];

                            int fromPosition = 0, tillRecords = 0;
                            // Example: part 2 with 1000 rows per part skips 2000 rows and reads
                            // 1000; otherwise both stay 0 and all rows are read.
                            if (part != null && part.Value >= 0 && spTable.Data.RowsAtPart > 0) {
                                fromPosition = part.Value * spTable.Data.RowsAtPart;
                                tillRecords = spTable.Data.RowsAtPart;
                            }
                            var cr = BuildTimeCriteria(c, spTable, xpInfo);
                            // Rows are sorted by time ascending so pages follow time order.
                            var orderBy = new DevExpress.Xpo.SortingCollection(new SortProperty(spPropertyFake, DevExpress.Xpo.DB.SortingDirection.Ascending));
                            needOrderBy = spArc_Session.SelectData(xpInfo, selectParams, cr, false, fromPosition, tillRecords, orderBy);

                            object[] raDataKeys = new object[spPropertyKeyDataKeys.Count];

                            var arType = spTable.GetTableInfo().GetArchiveType();

                            var loadStoreFields = new List<ExtraColumnRef>();
                            int dlys = 1;
                            // Hourly Pramer503, 513 and 513_4m rows are split into two rows (dlys
                            // = 2), one per half hour; each pair below ties the name with suffix
                            // ee+1 to the base name for half ee.
                            if (arType == ObvaTo.Data.ArchiveTypeEnum.Hour && spTable.GetTableInfo().EquipTypeInfo.Code == ObvaTo.Data.EquipTypeCodeEnum.Pramer503) {
                                dlys = 2;
                                for (int ee = 0; ee < dlys; ee++) {
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(25754) + (ee + 1)], mapSpMemberToDt[StringTable.Get(25754)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26304) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26304)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26318) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26318)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26334) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26334)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26348) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26348)], ee));
                                }
                            }
                            else if (arType == ObvaTo.Data.ArchiveTypeEnum.Hour && spTable.GetTableInfo().EquipTypeInfo.Code == ObvaTo.Data.EquipTypeCodeEnum.Pramer513) {
                                dlys = 2;
                                for (int ee = 0; ee < dlys; ee++) {
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26304) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26304)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26318) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26318)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26334) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26334)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26348) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26348)], ee));
                                }
                            }
                            else if (arType == ObvaTo.Data.ArchiveTypeEnum.Hour && spTable.GetTableInfo().EquipTypeInfo.Code == ObvaTo.Data.EquipTypeCodeEnum.Pramer513_4m) {
                                dlys = 2;
                                for (int ee = 0; ee < dlys; ee++) {
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26364) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26364)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26372) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26372)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26386) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26386)], ee));
                                    loadStoreFields.Add(new ExtraColumnRef(mapSpMemberToDt[StringTable.Get(26394) + (ee + 1)], mapSpMemberToDt[StringTable.Get(26394)], ee));
                                }
                            }
                            else {
                                dlys = 1;
                            }

                            // needOrderBy holds the rows of the current source only; rows with a
                            // null time are skipped.
                            foreach (var o in needOrderBy) {
                                if (o[0] != null) {
                                    for (int ee = 0; ee < dlys; ee++) {
                                        bool hasData = false;
                                        DateTime timeFromTable = (DateTime)o[0];
                                        if (dlys > 1) {
                                            switch (spTable.GetTableInfo().EquipTypeInfo.Code) {
                                                case ObvaTo.Data.EquipTypeCodeEnum.Pramer503:
                                                case ObvaTo.Data.EquipTypeCodeEnum.Pramer513:
                                                    if (ee == 0) {
                                                        // The halves of an hour row are stamped at 29:59 and
                                                        // 59:59 past the hour; for 513_4m both move back 30
                                                        // minutes. Example: source time 10:00 gives 10:29:59
                                                        // and 10:59:59, or 09:59:59 and 10:29:59 for 513_4m.
                                                        timeFromTable = new DateTime(timeFromTable.Year, timeFromTable.Month, timeFromTable.Day, timeFromTable.Hour, 29, 59);
                                                    }
                                                    else {
                                                        timeFromTable = new DateTime(timeFromTable.Year, timeFromTable.Month, timeFromTable.Day, timeFromTable.Hour, 59, 59);
                                                    }
                                                    break;
                                                case ObvaTo.Data.EquipTypeCodeEnum.Pramer513_4m:
                                                    if (ee == 0) {
                                                        timeFromTable = new DateTime(timeFromTable.Year, timeFromTable.Month, timeFromTable.Day, timeFromTable.Hour, 29, 59);
                                                    }
                                                    else {
                                                        timeFromTable = new DateTime(timeFromTable.Year, timeFromTable.Month, timeFromTable.Day, timeFromTable.Hour, 59, 59);
                                                    }
                                                    timeFromTable -= TimeSpan.FromMinutes(30);
                                                    break;
                                            }
                                        }
                                        var timeStamp = new ObvaTo.Data.ArchiveTimeStamp(spTable.GetTableInfo().Span, timeFromTable, null);
                                        // raDataKeys is reused for every row; its positions come
                                        // from the bindings' key order.
                                        raDataKeys[equipIdKey.GetKeyIndex()] = spTable.Equip.Id;
                                        raDataKeys[timeStampKey.GetKeyIndex()] = timeStamp.ToInt();
                                        // Rows are found by device id and time stamp, so data from
                                        // another source for the same period merges into the
                                        // existing row; new rows get zero property and row version
                                        // and the exact time.
                                        var row_ = dTable.Rows.Find(raDataKeys);
                                        bool rowNew;
                                        if (row_ != null) {
                                            rowNew = false;
                                        } else {
                                            rowNew = true;
                                            row_ = dTable.NewRow();

                                            row_[equipIdKey.GetColumn()] = raDataKeys[equipIdKey.GetKeyIndex()];
                                            row_[timeStampKey.GetColumn()] = raDataKeys[timeStampKey.GetKeyIndex()];
                                            row_[dtStoreFieldProperty.GetOrdinal()] = 0;
                                            row_[dtStoreFieldRowVersion.GetOrdinal()] = 0;
                                            row_[dtStoreFieldTime.GetOrdinal()] = timeFromTable;
                                        }
                                        foreach (var kvp in mapSpMemberToDt) {
                                            if (kvp.Value.GetSource() == spFieldItem && kvp.Value.GetSelectIndex() >= 0 && kvp.Value.GetOrdinal() >= 0) {
                                                var valueFromSource = o[kvp.Value.GetSelectIndex()];
                                                if (valueFromSource != null) {
                                                    hasData = true;
                                                    // Only columns from the current source are written;
                                                    // null becomes DBNull, and hasData records whether
                                                    // any value was present.
                                                    row_[kvp.Value.GetOrdinal()] = kvp.Value.GetConverter() != null ? kvp.Value.GetConverter().ConvertFromStorageType(valueFromSource) : valueFromSource;
                                                }
                                                else {
                                                    row_[kvp.Value.GetOrdinal()] = System.DBNull.Value;
                                                }
                                            }
                                        }
                                        // For split hours only the pairs for the current half are
                                        // copied.
                                        if (loadStoreFields.Count > 0) {
                                            foreach (var lftsItem in loadStoreFields) {
                                                if (lftsItem.GetIndex() == ee) {
                                                    var valueFromSource = o[lftsItem.GetSourceField().GetSelectIndex()];
                                                    if (valueFromSource != null) {
                                                        hasData = true;
                                                        row_[lftsItem.GetTargetField().GetOrdinal()] = valueFromSource;
                                                    }
                                                    else {
                                                        row_[lftsItem.GetTargetField().GetOrdinal()] = System.DBNull.Value;
                                                    }
                                                }
                                            }
                                        }
                                        if(dlys > 1) {
                                            switch(spTable.GetTableInfo().EquipTypeInfo.Code) {
                                                case ObvaTo.Data.EquipTypeCodeEnum.Pramer503: {
                                                    // The named column gets 30 only when this half had
                                                    // data.
                                                    if(hasData) row_[StringTable.Get(26408)] = 30;
                                                }
                                                break;
                                                case ObvaTo.Data.EquipTypeCodeEnum.Pramer513: {
                                                    // For Pramer513 the status bits are split per half:
                                                    // the high nibble for the first half, the low nibble
                                                    // for the second, each with its four bits reversed.
                                                    // Example: 0xA5 gives 0101 (5) for the first half
                                                    // and 1010 (10) for the second. A zero value is left
                                                    // unchanged.
                                                    var bitsFromSource = o[mapSpMemberToDt[StringTable.Get(25754)].GetSelectIndex()];
                                                    if(bitsFromSource != null) {
                                                        uint bits = Convert.ToUInt32(bitsFromSource);
                                                        if(bits > 0) {
                                                            if(ee == 0) {
                                                                bits = (bits & 240/*0b1111_0000*/) >> 4;
                                                            } else {
                                                                bits &= 15; /*0b1111*/
                                                            }
                                                            uint bitsCreated = 0;
                                                            for(int qq = 0; qq < 4; qq++) {
                                                                if((bits & (1 << qq)) > 0) {
                                                                    bitsCreated |= (uint)(1 << (3 - qq));
                                                                }
                                                            }
                                                            bits = bitsCreated;
                                                            row_[mapSpMemberToDt[StringTable.Get(25754)].GetOrdinal()] = bits;
                                                        }
                                                    }

                                                    if(hasData) row_[StringTable.Get(26408)] = 30;
                                                }
                                                break;

                                            }
                                        }
                                        
                                        // New rows are added only after all fields are set;
                                        // existing rows were updated in place.
                                        if (rowNew) {
                                            dTable.Rows.Add(row_);
                                        }
                                    }
                                }
                            }
                        }
                        // EndLoadData re-enables the constraint checks suspended by BeginLoadData.
                        dTable.EndLoadData();
                    }
                }
            }
            return dTable;
            
        }

        #endregion Methods

    }


}
