/*
 * Migrates an existing database schema and its data from any earlier 1.31 build up to 1.31.17.
 * WorkStep acts only during the AfterRemoveTriggersAndKeys step. It then runs a fixed sequence of
 * version-gated blocks, and a block runs only when the stored old database version is below that
 * block's threshold. Every block reads and writes rows through XPClassInfo objects rebuilt from
 * the live tables in SyncInfo.ExistDbTables, not through compiled persistent classes. Blocks that
 * rewrite data in ways that cannot safely be repeated are wrapped in an explicit transaction on
 * the shared Session and are guarded by a table, column or marker-row check.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

namespace ObvaTo.Update {
    /// <summary>
    /// Schema and data steps for the 1.31 line, applied on top of the base DbUpdateHelper table and
    /// column helpers.
    /// </summary>
    public class DbUpdateHelper_1_31: DbUpdateHelper {
        /// <summary>
        /// Name of the SystemProperty row written when the 1.31.13 data rewrite commits. Its
        /// presence makes that block skip on later runs.
        /// </summary>
        public const String CriticalStepName = "DbUpdate.CriticalStep.1";

        /// <summary>
        /// The target version 1.31.17 matches the highest threshold tested in WorkStep, so the
        /// constructor and the last region must change together.
        /// </summary>
        public DbUpdateHelper_1_31(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo, new Version(1, 31, 17)) {
        }

        /// <summary>
        /// Builds one dictionary, data layer and Session per call and shares them across all
        /// regions. Regions run in ascending version order because later ones rely on earlier ones:
        /// for example, 1.31.11 adds RowVersion to the MeasureSchemeEvent table created in 1.31.10,
        /// and 1.31.15 fills the ReportItem table created in 1.31.14.
        /// </summary>
        public override void WorkStep(SyncOperationStepEnum step) {
            // A fresh dictionary, so the class infos created below describe the tables as they
            // exist now rather than any compiled mapping.
            ReflectionDictionary dictionary = new ReflectionDictionary();
            // Opens the data layer over the schema that is already present and disposes it when
            // the step ends.
            using (VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider)) {
                // This Session issues direct deletes and owns the explicit transactions used by
                // the 1.31.13, 1.31.14 and 1.31.15 blocks.
                using (Session uow = new Session(dataLayer)) {
                    switch (step) {
                        // This is the only handled step; any other step value falls through the
                        // switch, and only the data layer and Session are created and disposed.
                        case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:

                            #region 1, 3

                            // VspCompareTo returns -1 when the old version is lower. For example,
                            // with an old version of 1.31.12, the 1.31.3 through 1.31.12 blocks
                            // are skipped and 1.31.13 through 1.31.17 run.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 3)) == -1) {
                                XPClassInfo userBalanceGroupInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["UserBalanceGroup"]);
                                // Rows with a null BalanceGroupId are removed first, because the
                                // next line redefines that column with a false nullability
                                // argument, whereas the optional columns in this file pass true.
                                uow.Delete(userBalanceGroupInfo, CriteriaOperator.Parse("[BalanceGroupId] is null"));

                                UpdateColumn("UserBalanceGroup", "BalanceGroupId", DBColumnType.Int32, false, 0);

                                // Each table creation is guarded by ExistTable, so a partly
                                // applied earlier run does not fail on a table that already
                                // exists.
                                if (!ExistTable("UserNotificationBalanceGroup")) {
                                    DBTable dbTable = new DBTable("UserNotificationBalanceGroup");
                                    // The key is declared on Id, which is also the only column
                                    // added with the trailing true argument; the same pattern is
                                    // repeated for every single-Id table below.
                                    AddPrimaryKey(dbTable, "Id");
                                    AddColumn(dbTable, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(dbTable, "UserNotificationId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "BalanceGroupId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "SubGroup", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "RowVersion", DBColumnType.Int32, false, 0, false);
                                    CreateTable(dbTable);
                                }

                                if (!ExistTable("UserNotificationNode")) {
                                    DBTable dbTable = new DBTable("UserNotificationNode");
                                    AddPrimaryKey(dbTable, "Id");
                                    AddColumn(dbTable, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(dbTable, "UserNotificationId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "NodeId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "SubGroup", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "RowVersion", DBColumnType.Int32, false, 0, false);
                                    CreateTable(dbTable);
                                }

                                // The two boolean flags go through the variant that also receives
                                // the data layer and a trailing false value, unlike the plain
                                // UpdateColumn calls.
                                UpdateColumnWithDefValue("UserNotification", "IncludeRelatedEquips", DBColumnType.Boolean, false, 0, dataLayer, false);
                                UpdateColumnWithDefValue("UserNotification", "IncludeRelatedMeasureSchemes", DBColumnType.Boolean, false, 0, dataLayer, false);

                                // A separate UnitOfWork batches the renames so they reach the
                                // database in one CommitChanges.
                                using (UnitOfWork unitOfWork = new UnitOfWork(dataLayer)) {
                                    XPClassInfo userPropertyInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["UserProperty"]);
                                    // Loads every UserProperty row whose Name is either an old
                                    // AutoCheck name or a new IncludeRelated name. Loading both
                                    // sets lets the checks below see whether the new names are
                                    // already in use. A top count of 0 means no row limit.
                                    System.Collections.Generic.List<XPBaseObject> listUserProps = unitOfWork.GetObjects(userPropertyInfo, CriteriaOperator.Parse("[Name] = ? OR [Name] = ? OR [Name] = ? OR [Name] = ?", "Access.AutoCheckEquips", "Access.AutoCheckMeasureSchemes", "Access.IncludeRelatedEquips", "Access.IncludeRelatedMeasureSchemes"), null, 0, false, true).Cast<XPBaseObject>().ToList();
                                    // When no matching rows exist, nothing is committed.
                                    if (listUserProps.Count > 0) {
                                        // The rename happens only if no row anywhere already
                                        // carries the new name. For example, if one user already
                                        // has Access.IncludeRelatedEquips, then no
                                        // Access.AutoCheckEquips row is renamed for any user.
                                        if (!listUserProps.Any(it => (String)it.GetMemberValue("Name") == "Access.IncludeRelatedEquips")) {
                                            listUserProps.Where(it => (String)it.GetMemberValue("Name") == "Access.AutoCheckEquips").ForEach(it => it.SetMemberValue("Name", "Access.IncludeRelatedEquips"));
                                        }
                                        // The same rule is applied independently to the
                                        // measure-scheme pair, so one pair can be renamed while
                                        // the other is left alone.
                                        if (!listUserProps.Any(it => (String)it.GetMemberValue("Name") == "Access.IncludeRelatedMeasureSchemes")) {
                                            listUserProps.Where(it => (String)it.GetMemberValue("Name") == "Access.AutoCheckMeasureSchemes").ForEach(it => it.SetMemberValue("Name", "Access.IncludeRelatedMeasureSchemes"));
                                        }
                                        unitOfWork.CommitChanges();
                                    }
                                }
                            }

                            // Adds the SystemMessageCodeValue lookup table. Its EquipTypeCode and
                            // EventGroup columns are optional and the rest are required.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 4)) == -1) {
                                if (!ExistTable("SystemMessageCodeValue")) {
                                    DBTable dbTable = new DBTable("SystemMessageCodeValue");
                                    AddPrimaryKey(dbTable, "Id");
                                    AddColumn(dbTable, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(dbTable, "Type", DBColumnType.Byte, false, 0, false);
                                    AddColumn(dbTable, "EquipTypeCode", DBColumnType.Int16, true, 0, false);
                                    AddColumn(dbTable, "EventGroup", DBColumnType.String, true, 20, false);
                                    AddColumn(dbTable, "Code", DBColumnType.Int16, false, 0, false);
                                    AddColumn(dbTable, "Value", DBColumnType.String, false, 0, false);
                                    CreateTable(dbTable);
                                }
                            }

                            #endregion

                            #region 1, 5

                            // Adds three optional serial-line settings to GroupConnection.
                            // Existing rows need no value because each column passes true for
                            // nullability.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 5)) == -1) {
                                UpdateColumn("GroupConnection", "Parity", DBColumnType.Int32, true, 0);
                                UpdateColumn("GroupConnection", "StopBits", DBColumnType.Int32, true, 0);
                                UpdateColumn("GroupConnection", "RtsEnable", DBColumnType.Boolean, true, 0);
                            }

                            #endregion

                            #region 1, 6

                            // Adds the Internal counterparts of the port, speed and line settings,
                            // also as optional columns on GroupConnection.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 6)) == -1) {
                                UpdateColumn("GroupConnection", "InternalComPort", DBColumnType.Int32, true, 0);
                                UpdateColumn("GroupConnection", "InternalComSpeed", DBColumnType.Int32, true, 0);
                                UpdateColumn("GroupConnection", "InternalParity", DBColumnType.Int32, true, 0);
                                UpdateColumn("GroupConnection", "InternalStopBits", DBColumnType.Int32, true, 0);
                                UpdateColumn("GroupConnection", "InternalRtsEnable", DBColumnType.Boolean, true, 0);
                            }

                            #endregion

                            #region 1, 9

                            // Both deletions receive the same data layer as the rest of this step.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 9)) == -1) {
                                DeletePresentStatisticForAllEquips(dataLayer);
                                DeletePresentStatisticForAllMeasureSchemes(dataLayer);
                            }

                            #endregion

                            #region 1, 10

                            // Creates the event table and its per-event meaning table.
                            // MeasureSchemeEventMeaning rows refer to MeasureSchemeEvent rows
                            // through MeasureSchemeEventId.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 10)) == -1) {
                                if (!ExistTable("MeasureSchemeEvent")) {
                                    DBTable dbTable = new DBTable("MeasureSchemeEvent");
                                    AddPrimaryKey(dbTable, "Id");
                                    AddColumn(dbTable, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(dbTable, "MeasureSchemeId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "EventGroup", DBColumnType.String, false, 20, false);
                                    AddColumn(dbTable, "Code", DBColumnType.Int16, false, 0, false);
                                    AddColumn(dbTable, "Using", DBColumnType.Byte, false, 0, false);
                                    AddColumn(dbTable, "HasMeaning", DBColumnType.Boolean, false, 0, false);
                                    CreateTable(dbTable);
                                }

                                // The four Scope columns are all optional, so a meaning row may
                                // leave any of them unset.
                                if (!ExistTable("MeasureSchemeEventMeaning")) {
                                    DBTable dbTable = new DBTable("MeasureSchemeEventMeaning");
                                    AddPrimaryKey(dbTable, "Id");
                                    AddColumn(dbTable, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(dbTable, "MeasureSchemeEventId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "CommonEvent", DBColumnType.Int16, false, 0, false);
                                    AddColumn(dbTable, "ScopeSystemType", DBColumnType.Int16, true, 0, false);
                                    AddColumn(dbTable, "ScopeChannelType", DBColumnType.Byte, true, 0, false);
                                    AddColumn(dbTable, "ScopeChannelNumber", DBColumnType.Byte, true, 0, false);
                                    AddColumn(dbTable, "ScopeChannelIsExclude", DBColumnType.Boolean, true, 0, false);
                                    CreateTable(dbTable);
                                }
                            }

                            #endregion

                            #region 1, 11

                            // MeasureSchemeEvent was created at 1.31.10 without a RowVersion
                            // column, so it must be added here; the IfNeed form skips tables that
                            // already have one.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 11)) == -1) {
                                CreateRowVersionIfNeed("MeasureSchemeSeason", dataLayer);
                                CreateRowVersionIfNeed("MeasureSchemeEvent", dataLayer);
                            }

                            #endregion

                            #region 1, 12

                            // MeasureSchemeGroup carries its own RowVersion, while
                            // MeasureSchemeGroupItem links groups to schemes with an ordering
                            // Number and has no RowVersion.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 12)) == -1) {
                                if (!ExistTable("MeasureSchemeGroup")) {
                                    DBTable dbTable = new DBTable("MeasureSchemeGroup");
                                    AddPrimaryKey(dbTable, "Id");
                                    AddColumn(dbTable, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(dbTable, "Name", DBColumnType.String, false, 80, false);
                                    AddColumn(dbTable, "Note", DBColumnType.String, true, 200, false);
                                    AddColumn(dbTable, "RowVersion", DBColumnType.Int32, false, 0, false);
                                    CreateTable(dbTable);
                                }

                                if (!ExistTable("MeasureSchemeGroupItem")) {
                                    DBTable dbTable = new DBTable("MeasureSchemeGroupItem");
                                    AddPrimaryKey(dbTable, "Id");
                                    AddColumn(dbTable, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(dbTable, "MeasureSchemeGroupId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "MeasureSchemeId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "Number", DBColumnType.Int32, false, 0, false);
                                    CreateTable(dbTable);
                                }
                            }

                            #endregion

                            #region 1, 13

                            // This block rewrites data in place and is not repeatable: a second
                            // run would shift the notification codes again. For example, a code of
                            // 4 would become 5 on the first run and 6 on the second. The marker
                            // row is what prevents this.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 13)) == -1) {
                                XPClassInfo systemPropertyInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemProperty"]);
                                CriteriaOperator systemPropertyCriteria = CriteriaOperator.Parse("[Name] = ?", CriticalStepName);
                                // When no SystemProperty row with the marker name exists, the
                                // rewrite has not yet been recorded as done.
                                if (uow.FindObject(systemPropertyInfo, systemPropertyCriteria) == null) {
                                    try {
                                        XPClassInfo classInfo = null;
                                        XPMemberInfo memberInfo;
                                        CriteriaOperator criteria;

                                        // Everything up to the marker save runs inside this
                                        // explicit transaction. Any exception rolls it back in the
                                        // catch block and is rethrown to the caller.
                                        uow.ExplicitBeginTransaction();

                                        {
                                            classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemMessage"]);
                                            // Removes Type 1 messages with a Code above 3. This
                                            // matches the notification filter below, which keeps
                                            // only codes 0 to 3 and 6 to 7 after remapping.
                                            criteria = CriteriaOperator.Parse("[Type] = ? And [Code] > ?", 1, 3);
                                            uow.Delete(classInfo, criteria);
                                        }
                                        {
                                            classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemMessageStatus"]);
                                            memberInfo = classInfo.FindMember("Data");
                                            criteria = CriteriaOperator.Parse("[Type] = ?", 1);
                                            using (UnitOfWork unitWork = new UnitOfWork(dataLayer)) {
                                                // Walks the Type 1 status rows and replaces their
                                                // Data bytes inside this unit of work.
                                                foreach (XPBaseObject obj in unitWork.GetObjects(classInfo, criteria, null, 0, true, true)) {
                                                    byte[] v1 = VspDataHelper.GetValue(obj, memberInfo) as byte[];
                                                    // Null or empty Data values are left unchanged.
                                                    if (v1 != null && v1.Length > 0) {
                                                        // Keeps only the low four bits of the first byte and
                                                        // drops any further bytes. For example, {0x3A, 0x01}
                                                        // becomes {0x0A}.
                                                        VspDataHelper.SetValue(obj, memberInfo, new byte[] { (Byte)(v1[0] & 15) });
                                                    }
                                                }
                                                unitWork.CommitChanges();
                                            }
                                        }
                                        {
                                            classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["UserNotificationMessageType"]);
                                            memberInfo = classInfo.FindMember("Selected");
                                            criteria = CriteriaOperator.Parse("[Type] = ?", 1);
                                            using (UnitOfWork unitWork = new UnitOfWork(dataLayer)) {
                                                // Rewrites the comma-separated Selected code list on
                                                // each Type 1 notification message type.
                                                foreach (XPBaseObject obj in unitWork.GetObjects(classInfo, criteria, null, 0, true, true)) {
                                                    String v1 = VspDataHelper.GetValue(obj, memberInfo) as String;
                                                    if (v1 != null && !v1.IsNullOrWhiteSpace()) {
                                                        // Empty entries are dropped by the split. A
                                                        // non-numeric entry makes Int32.Parse throw, which
                                                        // rolls back the whole block.
                                                        int[] codes = v1.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(it => Int32.Parse(it)).ToArray();
                                                        // Codes above 3 are shifted up by one, and then only
                                                        // 0 to 3 and 6 to 7 are kept. For example, "1,4,5,9"
                                                        // becomes 1,5,6,10 after the shift and "1,6" after
                                                        // the filter.
                                                        codes = codes.Select(code => code > 3 ? code + 1 : code).Where(code => (code >= 0 && code <= 3) || (code >= 6 && code <= 7)).ToArray();
                                                        // If every code is filtered out, an empty string is
                                                        // written back rather than null.
                                                        VspDataHelper.SetValue(obj, memberInfo, String.Join(',', codes));

                                                    }
                                                }
                                                unitWork.CommitChanges();
                                            }
                                        }

                                        // The marker row is created through the same Session, so
                                        // it commits together with the transaction and is missing
                                        // if anything above failed.
                                        XPBaseObject systemPropertyObj = (XPBaseObject)systemPropertyInfo.CreateNewObject(uow);
                                        systemPropertyObj.SetMemberValue("Name", CriticalStepName);
                                        systemPropertyObj.SetMemberValue("Value", bool.TrueString);
                                        // RowVersion is set explicitly because these reflected
                                        // class infos do not fill it in themselves.
                                        systemPropertyObj.SetMemberValue("RowVersion", 0);
                                        systemPropertyObj.Save();

                                        uow.ExplicitCommitTransaction();
                                    }
                                    catch {
                                        uow.ExplicitRollbackTransaction();
                                        throw;
                                    }
                                }
                            }

                            #endregion

                            #region 1, 14

                            // Moves the per-report equipment fields into a new ReportItem table
                            // and relinks channels from reports to items. The whole move is
                            // guarded by ReportItem not existing yet, so if that table already
                            // exists, the column drops below are skipped as well.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 14)) == -1) {
                                if (!ExistTable("ReportItem")) {
                                    try {
                                        uow.ExplicitBeginTransaction();

                                        {
                                            DBTable dbTable = new DBTable("ReportItem");
                                            AddPrimaryKey(dbTable, "Id");
                                            AddColumn(dbTable, "Id", DBColumnType.Int32, false, 0, true);
                                            AddColumn(dbTable, "ReportId", DBColumnType.Int32, false, 0, false);
                                            AddColumn(dbTable, "EquipTypeId", DBColumnType.Int32, true, 0, false);
                                            AddColumn(dbTable, "SystemType", DBColumnType.Int32, true, 0, false);
                                            AddColumn(dbTable, "IsOpenScheme", DBColumnType.Boolean, true, 0, false);
                                            AddColumn(dbTable, "Number", DBColumnType.Int32, false, 0, false);
                                            CreateTable(dbTable);
                                        }
                                        // ReportItemId is added as nullable first, because
                                        // existing channel rows have no item until the loop below
                                        // assigns one.
                                        UpdateColumn("ReportChannel", "ReportItemId", DBColumnType.Int32, true, 0);

                                        {
                                            XPClassInfo reportInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["Report"]);
                                            XPClassInfo reportItemInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["ReportItem"]);
                                            XPClassInfo reportChannelInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["ReportChannel"]);
                                            using (UnitOfWork unitWork = new UnitOfWork(dataLayer)) {
                                                // Creates exactly one item per report, copying the
                                                // three fields that are dropped from Report
                                                // afterwards.
                                                foreach (XPBaseObject reportObj in unitWork.GetObjects(reportInfo, null, null, 0, true, true)) {
                                                    XPBaseObject reportItemObj = (XPBaseObject)reportItemInfo.CreateNewObject(unitWork);
                                                    // The report object itself is stored as the
                                                    // reference, and the item's ReportId member takes
                                                    // it.
                                                    reportItemObj.SetMemberValue("ReportId", reportObj);
                                                    reportItemObj.SetMemberValue("EquipTypeId", reportObj.GetMemberValue("EquipTypeId"));
                                                    reportItemObj.SetMemberValue("SystemType", reportObj.GetMemberValue("SystemType"));
                                                    reportItemObj.SetMemberValue("IsOpenScheme", reportObj.GetMemberValue("IsOpenScheme"));
                                                    // Each report gets a single item, so every migrated
                                                    // item has Number 0.
                                                    reportItemObj.SetMemberValue("Number", 0);
                                                    // Every channel that pointed at this report is
                                                    // relinked to the report's new item.
                                                    foreach (XPBaseObject reportChannelObj in unitWork.GetObjects(reportChannelInfo, CriteriaOperator.Parse("[ReportId] = ?", reportObj), null, 0, true, true)) {
                                                        reportChannelObj.SetMemberValue("ReportItemId", reportItemObj);
                                                    }
                                                }
                                                unitWork.CommitChanges();
                                            }
                                        }

                                        // The source columns are dropped only after the unit of
                                        // work above has committed the copied values.
                                        DropColumn("Report", "EquipTypeId");
                                        DropColumn("Report", "SystemType");
                                        DropColumn("Report", "IsOpenScheme");
                                        // ReportItemId is now redefined with false for
                                        // nullability, after the loop has assigned an item to each
                                        // channel whose report exists. After that, the old
                                        // ReportId link on ReportChannel is dropped.
                                        UpdateColumn("ReportChannel", "ReportItemId", DBColumnType.Int32, false, 0);
                                        DropColumn("ReportChannel", "ReportId");

                                        uow.ExplicitCommitTransaction();
                                    }
                                    catch {
                                        uow.ExplicitRollbackTransaction();
                                        throw;
                                    }
                                }
                            }

                            #endregion

                            #region 1, 15

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 15)) == -1) {
                                // Guarded by the Events column on ReportItem rather than by the
                                // version alone, so a database that already has the column is not
                                // migrated again.
                                if (!ExistColumn("ReportItem", "Events")) {
                                    try {
                                        uow.ExplicitBeginTransaction();

                                        {
                                            // The column is added as optional, so items whose
                                            // report cannot be found keep a null value.
                                            UpdateColumn("ReportItem", "Events", DBColumnType.String, true, 0);

                                            XPClassInfo reportInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["Report"]);
                                            XPClassInfo reportItemInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["ReportItem"]);
                                            using (UnitOfWork unitWork = new UnitOfWork(dataLayer)) {
                                                // Each item takes the Events value of its parent
                                                // report. When a report has several items, all of
                                                // them receive the same value.
                                                foreach (XPBaseObject reportItemObj in unitWork.GetObjects(reportItemInfo, null, null, 0, true, true)) {
                                                    // The report is looked up by the item's ReportId
                                                    // key; a missing report yields null and the item is
                                                    // skipped.
                                                    XPBaseObject reportObj = (XPBaseObject)unitWork.GetObjectByKey(reportInfo, reportItemObj.GetMemberValue("ReportId"));
                                                    if (reportObj != null) {
                                                        reportItemObj.SetMemberValue("Events", reportObj.GetMemberValue("Events"));
                                                    }
                                                }
                                                unitWork.CommitChanges();
                                            }
                                        }
                                        // Report.Events is dropped only after the copy above has
                                        // been committed.
                                        DropColumn("Report", "Events");

                                        uow.ExplicitCommitTransaction();
                                    }
                                    catch {
                                        uow.ExplicitRollbackTransaction();
                                        throw;
                                    }
                                }
                            }

                            #endregion

                            #region 1, 16

                            // Adds the same set of optional double columns to each of the six
                            // listed hourly, daily and monthly tables.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 16)) == -1) {
                                foreach (String tableName in new String[] { "Table_VKT_5_Natural_Hour", "Table_VKT_5_Natural_Day", "Table_VKT_5_Natural_Month", "Table_VKT_5_Present_Hour", "Table_VKT_5_Present_Day", "Table_VKT_5_Present_Month" }) {
                                    DBTable dbTable;
                                    // Tables missing from ExistDbTables are skipped, so databases
                                    // without these tables pass through this block unchanged.
                                    if (SyncInfo.ExistDbTables.TryGetValue(tableName, out dbTable)) {
                                        // The column names are passed through exactly as written
                                        // and must match the names that the consuming code uses.
                                        UpdateColumn(tableName, "tхв", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "tпом1", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "tпом2", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "tнв", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "tсо", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "dP", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TmaxSitхв", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TminSitхв", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TmaxSitпом1", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TminSitпом1", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TmaxSitпом2", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TminSitпом2", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TmaxSitнв", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TminSitнв", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TmaxSitсо", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "TminSitсо", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "dPmaxSit", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "dPminSit", DBColumnType.Double, true, 0);
                                        UpdateColumn(tableName, "Tотклпит", DBColumnType.Double, true, 0);
                                    }
                                }
                            }

                            #endregion

                            #region 1, 17

                            // Last threshold; it equals the version the constructor passes to the
                            // base class.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 31, 17)) == -1) {
                                if (!ExistTable("DispatcherGraphValue")) {
                                    DBTable dbTable = new DBTable("DispatcherGraphValue");
                                    // Uses a composite key instead of an Id column, so each
                                    // combination of TemperatureOutsideId, TimeStart and TimeEnd
                                    // can hold only one Value. Every column therefore passes false
                                    // for the trailing argument.
                                    AddPrimaryKey(dbTable, new String[] { "TemperatureOutsideId", "TimeStart", "TimeEnd" });
                                    AddColumn(dbTable, "TemperatureOutsideId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(dbTable, "TimeStart", DBColumnType.DateTime, false, 0, false);
                                    AddColumn(dbTable, "TimeEnd", DBColumnType.DateTime, false, 0, false);
                                    AddColumn(dbTable, "Value", DBColumnType.Double, false, 0, false);
                                    CreateTable(dbTable);
                                }
                            }

                            #endregion

                            break;
                    }
                }
            }
        }
    }
}
