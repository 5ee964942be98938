/*
 * Brings a database up to the current schema and reference data, either by upgrading one whose old
 * version is given in args.DBVersionOld or by creating every table from scratch. Sync builds a
 * SyncWorkInfo that is shared with the version patch helpers, opens the provider, data layer and
 * session, and then runs the helpers' WorkStep phases around a fixed sequence of steps. That
 * sequence drops keys, indexes and triggers, loads .dbtd row files, merges definition rows into
 * persistent objects, recreates indexes, keys and triggers, refreshes reference tables and writes
 * the Db.* system properties. SyncTableDefines, FillRow and GetParentObject do the row merge, with
 * parents resolved before children. Db.State is set to NeedUpdate before the destructive steps and
 * to Ok only at the very end, so a run that throws part way leaves NeedUpdate behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Update
{
    /// <summary>
    /// Holds the options for one database sync run and carries out the run in Sync. progressInfo
    /// must be assigned before Sync is called.
    /// </summary>
    public class SyncBase
    {
        public VspThread Worker { get; set; }
        /// <summary>
        /// Connection settings used to build the connection string. The backup and the killing of
        /// client connections also read them.
        /// </summary>
        public DataSourceConfiguration DataSource { get; set; }
        /// <summary>
        /// When true, the definition rows from the project files are not merged into the database.
        /// User groups, the admin account and reference data are still handled.
        /// </summary>
        public bool SqlIsSource { get; set; }
        public SetupWorkType WorkType { get; set; }
        /// <summary>
        /// Read only on the upgrade path, because a fresh database gets no backup.
        /// </summary>
        public bool MakeBackup { get; set; }
        public string BackupFileName { get; set; }
        public SyncUpdateMethod UpdateMethod { get; set; }
        public bool ReplaceReports { get; set; }
        public bool ReplaceEquipProperty { get; set; }
        /// <summary>
        /// Filled by Sync with the patch helpers whose version is newer than the old database
        /// version. Each WorkStep phase walks this list in order.
        /// </summary>
        public List<DbUpdateHelper> Helpers { get; private set; }
        public bool RemoveBackup { get; set; }
        /// <summary>
        /// Reset to null at the start of Sync and again before the index step. If it is non-null
        /// when an exception reaches Sync's catch, the exception is wrapped in a message naming
        /// this object.
        /// </summary>
        public string LastObjectName { get; private set; }

        /// <summary>
        /// Sync calls this object with no null check, so it has to be set before the run starts.
        /// </summary>
        public ProgressInfo progressInfo;

        /// <summary>
        /// Starts with the defaults from InitVars and an empty helper list. SqlIsSource is off, so
        /// project-file definitions are merged by default.
        /// </summary>
        public SyncBase()
        {
            InitVars();

            Helpers = new List<DbUpdateHelper>();
            this.SqlIsSource = false;
        }

        /// <summary>
        /// Defaults: Safe update method, reports and equipment properties replaced, and the backup
        /// removed.
        /// </summary>
        void InitVars()
        {
            UpdateMethod = SyncUpdateMethod.Safe;
            ReplaceReports = true;
            ReplaceEquipProperty = true;
            RemoveBackup = true;
        }

        /// <summary>
        /// Runs the whole update in one pass. A non-null DBVersionOld selects the upgrade path with
        /// helpers, backup and dropping of existing objects. A null DBVersionOld creates every
        /// table in DbTables. In both cases the provider, layer and session are disposed at the
        /// end, even on failure.
        /// </summary>
        public void Sync(SyncTask args)
        {
            // syncInfo carries the task arguments, the provider and sessions, and the table maps.
            // Every helper and the private merge methods below share it.
            SyncWorkInfo syncInfo = new SyncWorkInfo(args);
            try
            {
                this.LastObjectName = null;
                //Если обновление было то сформировать список заплаток
                if (args.DBVersionOld != null)
                {
                    // The helpers are listed in ascending version order. The WorkStep loops run
                    // them in this order, so older patches always act before newer ones within a
                    // phase.
                    List<DbUpdateHelper> helpers = new List<DbUpdateHelper>()
                    {
                        new DbUpdateHelper_1_01(this,syncInfo)
                        , new DbUpdateHelper_1_02(this,syncInfo)
                        , new DbUpdateHelper_1_03(this,syncInfo)
                        , new DbUpdateHelper_1_04(this,syncInfo)
                        , new DbUpdateHelper_1_05(this,syncInfo)
                        , new DbUpdateHelper_1_08(this,syncInfo)
                        , new DbUpdateHelper_1_09(this,syncInfo)
                        , new DbUpdateHelper_1_10(this,syncInfo)
                        , new DbUpdateHelper_1_11(this,syncInfo)
                        , new DbUpdateHelper_1_12(this,syncInfo)
                        , new DbUpdateHelper_1_13(this,syncInfo)
                        , new DbUpdateHelper_1_14(this,syncInfo)
                        , new DbUpdateHelper_1_15(this,syncInfo)
                        , new DbUpdateHelper_1_16(this,syncInfo)
                        , new DbUpdateHelper_1_17(this,syncInfo)
                        , new DbUpdateHelper_1_18(this,syncInfo)
                        , new DbUpdateHelper_1_19(this,syncInfo)
                        , new DbUpdateHelper_1_20(this,syncInfo)
                        , new DbUpdateHelper_1_21(this,syncInfo)
                        , new DbUpdateHelper_1_22(this,syncInfo)
                        , new DbUpdateHelper_1_23(this,syncInfo)
                        , new DbUpdateHelper_1_24(this,syncInfo)
                        , new DbUpdateHelper_1_25(this,syncInfo)
                        , new DbUpdateHelper_1_26(this,syncInfo)
                        , new DbUpdateHelper_1_27(this,syncInfo)
                        , new DbUpdateHelper_1_28(this,syncInfo)
                        , new DbUpdateHelper_1_29(this,syncInfo)
                        , new DbUpdateHelper_1_30(this,syncInfo)
                        , new DbUpdateHelper_1_31(this,syncInfo)
                        , new DbUpdateHelper_1_32(this,syncInfo)
                        , new DbUpdateHelper_1_33(this,syncInfo)
                        , new DbUpdateHelper_1_34(this,syncInfo)
                        , new DbUpdateHelper_1_35(this,syncInfo)
                        , new DbUpdateHelper_1_36(this,syncInfo)
                        , new DbUpdateHelper_1_37(this,syncInfo)
                        , new DbUpdateHelper_1_38(this,syncInfo)
                        , new DbUpdateHelper_1_39(this,syncInfo)
                        , new DbUpdateHelper_1_40(this,syncInfo)
                        , new DbUpdateHelper_1_41(this,syncInfo)
                        , new DbUpdateHelper_1_42(this,syncInfo)
                        , new DbUpdateHelper_1_43(this,syncInfo)
                        , new DbUpdateHelper_1_44(this,syncInfo)
                        , new DbUpdateHelper_1_45(this,syncInfo)
                        , new DbUpdateHelper_1_46(this,syncInfo)
                        , new DbUpdateHelper_1_47(this,syncInfo)
                        , new DbUpdateHelper_1_48(this,syncInfo)
                        , new DbUpdateHelper_1_49(this,syncInfo)
                        , new DbUpdateHelper_1_50(this,syncInfo)
                        , new DbUpdateHelper_1_51(this,syncInfo)
                    };

                    // The newest helper must match VspGlobal.DatabaseVersion exactly. Otherwise
                    // the run stops here, before any connection is opened.
                    DbUpdateHelper lastHelper = helpers.Last();
                    if (VspCommonHelper.VspCompareTo(lastHelper.Version, VspGlobal.DatabaseVersion) != 0)
                    {
                        throw new Exception(string.Format("Последний UpdateHelper версии {0} не актуальный.", lastHelper.Version));
                    }

                    foreach (DbUpdateHelper it in helpers)
                    {
                        // A result of -1 means the old version is lower than the helper's version.
                        // For example, an old version of 1.49 selects only 1_50 and 1_51, and a
                        // helper equal to the old version is not rerun.
                        if (VspCommonHelper.VspCompareTo(args.DBVersionOld, it.Version) == -1)
                        {
                            this.Helpers.Add(it);
                        }
                    }
                }

                progressInfo.SetProgress("Подключение к базе данных...", 0, VspProgressBarStyle.Blocks);
                // Opening with DatabaseAndSchema lets the provider create the database if it does
                // not exist, which the fresh-install branch relies on.
                String connectionString = VspDataHelper.GetConnectionString(this.DataSource);
                syncInfo.Provider = (IVspProvider)VspDataHelper.GetConnectionProvider(connectionString, DevExpress.Xpo.DB.AutoCreateOption.DatabaseAndSchema, true);
                syncInfo.Provider.CommandTimeOut = 0; //Попытка убрать Timeouted при вставке с подзапросом
                syncInfo.Provider.SetDataBaseParams(DataBaseParamsLevel.Query);
                // The data layer is built over the shared XPO dictionary. The session created from
                // it writes the system properties and backup records outside the unit-of-work
                // blocks below.
                syncInfo.LayerSpDef = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, syncInfo.Provider);
                syncInfo.SessionSpDef = new DevExpress.Xpo.Session(syncInfo.LayerSpDef);

                // Declared out here so that both the upgrade branch and the final state update can
                // assign it.
                DbSystemProperty paramDbState = null;

                //Если было обновление
                if (args.DBVersionOld != null)
                {
                    progressInfo.SetProgress("Сбор сведений о таблицах...");
                    // Has to run before the drop loops below, which read ExistDbTables and
                    // ExistDbTrigger and look up tables by current or old name.
                    syncInfo.FillExistDbObjects();

                    //Выполняем подготовку к обновлению
                    progressInfo.SetProgress("Подготовка к обновлению...", 0, VspProgressBarStyle.Blocks);
                    for (int i = 0; i < this.Helpers.Count; i++)
                    {
                        // Prepare runs before any backup is taken or any state is changed in the
                        // database.
                        this.Helpers[i].WorkStep(SyncOperationStepEnum.Prepare);
                    }

                    //Вкорячиваем бэкап
                    if (this.MakeBackup)
                    {
                        // The backup record is saved only after the provider backup call returns,
                        // so a failed backup leaves no record. The record stores the old version
                        // as two-part text.
                        DbBackup dbBackup = new DbBackup(syncInfo.SessionSpDef);
                        dbBackup.Time = System.DateTime.Now;
                        dbBackup.FileName = this.BackupFileName;
                        dbBackup.DbVersion = VspCommonHelper.GetVersionText(syncInfo.Args.DBVersionOld, 2);

                        this.progressInfo.SetProgress("Создание резервной копии базы данных...");
                        VspDataHelper.GetVspProviderFactory(this.DataSource.Provider).Backup(this.DataSource, this.BackupFileName);

                        dbBackup.Save();
                    }

                    // Db.State is created if missing and set to NeedUpdate before connections are
                    // killed and objects are dropped. Only step 8 sets it back to Ok.
                    paramDbState = syncInfo.SessionSpDef.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Db.State");
                    if (paramDbState == null)
                    {
                        paramDbState = new DbSystemProperty(syncInfo.SessionSpDef);
                        paramDbState.Name = "Db.State";
                    }
                    paramDbState.Value = ((int)SpDbStateEnum.NeedUpdate).ToString();
                    paramDbState.Save();

                    // Убиваем подключения к базе
                    syncInfo.Provider.KillAllClientSQLProcess(this.DataSource.Database);

                    //Выполняем подготовку к обновлению
                    for (int i = 0; i < this.Helpers.Count; i++)
                    {
                        // Helpers in this phase still see the old foreign keys, indexes and
                        // triggers.
                        this.Helpers[i].WorkStep(SyncOperationStepEnum.BeforeRemoveTriggersAndKeys);
                    }

                    //Удаляем индексы 
                    progressInfo.SetProgress("Подготовка таблиц описаний к обновлению...", 0, VspProgressBarStyle.Blocks);
                    // For each mapped table that exists, including under an old name, this drops
                    // its own foreign keys, the keys in other tables that point at it, its indexes
                    // and its triggers. The in-memory lists are cleared as well, so they keep
                    // matching the database. Steps 3 to 5 recreate all of these from the target
                    // definitions.
                    for (int i = 0; i < syncInfo.XPTables.Count; i++)
                    {
                        DBTable existTable = syncInfo.FindExistTableIncludeOldNames(syncInfo.XPTables.Keys[i]);
                        if (existTable != null)
                        {
                            foreach (DBForeignKey fk in existTable.ForeignKeys)
                            {
                                syncInfo.Provider.DropForeignKey(existTable, fk);
                            }
                            existTable.ForeignKeys.Clear();

                            foreach (DBTable dbTable in syncInfo.ExistDbTables.Values)
                            {
                                if (dbTable != existTable)
                                {
                                    // ToArray takes a snapshot because the loop body removes keys
                                    // from the same list.
                                    foreach (DBForeignKey fk in dbTable.ForeignKeys.ToArray())
                                    {
                                        // Table names are compared case-insensitively, so a key
                                        // that targets "equiptype" still matches "EquipType".
                                        if (fk.PrimaryKeyTable.ToLower() == existTable.Name.ToLower())
                                        {
                                            syncInfo.Provider.DropForeignKey(dbTable, fk);
                                            dbTable.ForeignKeys.Remove(fk);
                                        }
                                    }
                                }
                            }

                            foreach (DBIndex index in existTable.Indexes)
                            {
                                syncInfo.Provider.DropIndex(existTable, index);
                            }
                            existTable.Indexes.Clear();

                            // The snapshot lets the loop remove entries from ExistDbTrigger while
                            // iterating. The match on table name ignores case.
                            foreach (DbTrigger trigger in syncInfo.ExistDbTrigger.Values.Where(it => it.TableName.ToLowerInvariant() == existTable.Name.ToLowerInvariant()).ToArray())
                            {
                                syncInfo.Provider.DropTrigger(trigger);
                                syncInfo.ExistDbTrigger.Remove(trigger.Name);
                            }
                        }

                        // Progress is a whole-number percentage. For example, the 5th of 8 tables
                        // gives 5 * 100 / 8 = 62.
                        progressInfo.SetProgress("Подготовка таблиц описаний к обновлению...", (i + 1) * 100 / syncInfo.XPTables.Count, VspProgressBarStyle.Blocks);
                    }

                    //Разбираемся с таблицами
                    progressInfo.SetProgress("Подготовка таблиц данных к обновлению...", 0, VspProgressBarStyle.Blocks);
                    // The null-conditional Count makes the comparison false when ExistDbTables is
                    // null, so the block is skipped rather than throwing.
                    if (syncInfo.ExistDbTables?.Count > 0)
                    {
                        DBTable[] existDataTable = syncInfo.ExistDbTables.Values.Where(c => c.Name.StartsWith(@"Table")).ToArray();
                        for (int i = 0; i < existDataTable.Length; i++)
                        {
                            if (existDataTable[i].Name.StartsWith(@"Table"))
                            {
                                // Triggers are dropped only from the current data table and from
                                // tables recognised as archive tables. Other tables whose names
                                // start with "Table" keep their triggers.
                                if (EquipTypeInfo.GetCurrentTableName() == existDataTable[i].Name
                                    || SchemeHelper.TryParseArchiveTableName(existDataTable[i].Name) != null
                                    || EquipTypeHelper.FindArchiveTable(existDataTable[i].Name) != null)
                                {
                                    foreach (DbTrigger trigger in syncInfo.ExistDbTrigger.Values.Where(it => it.TableName.ToLowerInvariant() == existDataTable[i].Name.ToLowerInvariant()).ToArray())
                                    {
                                        syncInfo.Provider.DropTrigger(trigger);
                                        syncInfo.ExistDbTrigger.Remove(trigger.Name);
                                    }
                                }
                            }
                            progressInfo.SetProgress("Подготовка таблиц данных к обновлению...", (i + 1) * 100 / existDataTable.Length, VspProgressBarStyle.Blocks);
                        }
                    }

                    //Обновление таблиц
                    progressInfo.SetProgress("Обновление таблиц...");
                    for (int i = 0; i < this.Helpers.Count; i++)
                    {
                        // Helpers in this phase run while the definition tables have no keys,
                        // indexes or triggers.
                        this.Helpers[i].WorkStep(SyncOperationStepEnum.AfterRemoveTriggersAndKeys);
                    }
                }
                else
                {
                    // Fresh database: every target table is created, with its primary key when one
                    // is defined. Indexes and foreign keys come later in step 3.
                    progressInfo.SetProgress("Создание таблиц...", 0, VspProgressBarStyle.Blocks);
                    for (int i = 0; i < syncInfo.DbTables.Count; i++)
                    {
                        syncInfo.Provider.CreateTable(syncInfo.DbTables.Values[i]);
                        if (syncInfo.DbTables.Values[i].PrimaryKey != null)
                        {
                            syncInfo.Provider.CreatePrimaryKey(syncInfo.DbTables.Values[i]);
                        }
                        progressInfo.SetProgress("Создание таблиц...", (i + 1) * 100 / syncInfo.DbTables.Count, VspProgressBarStyle.Blocks);
                    }
                }

                // Switched only after the schema preparation above. All data loading and object
                // creation that follows runs under this level.
                syncInfo.Provider.SetDataBaseParams(DataBaseParamsLevel.Maintenance);

                //1 -записи в XPObjectType соответсвующие загласенным объектам
                //Этот метод завязан на таблицу _DbVersion, так что его надо выполнять до создания записи в этой таблице
                syncInfo.SessionSpDef.CreateObjectTypeRecords(false,VspDataHelper.XpoAssemblies);

                //2 -Загружаем строки из табличек
                progressInfo.SetProgress("Загрузка данных таблиц...", 0, VspProgressBarStyle.Blocks);
                for (int i = 0; i < syncInfo.XPTables.Count; i++)
                {
                    // Every mapped table gets an entry in syncInfo.Tables even without a .dbtd
                    // file. Such a table simply has no rows, and during the merge all of its keyed
                    // objects count as unmatched.
                    DataBaseTable table = new DataBaseTable(syncInfo.XPTables.Values[i].TableName);
                    if (File.Exists(VspUtils.NormalizePath(args.ProjectPath) + table.Name + ".dbtd"))
                    {
                        table.LoadData(args.ProjectPath);
                    }
                    syncInfo.Tables.Add(table.Name, table);
                    progressInfo.SetProgress("Загрузка данных таблиц...", (i + 1) * 100 / syncInfo.XPTables.Count, VspProgressBarStyle.Blocks);
                }
                progressInfo.SetProgress("Обновление данных...");

                syncInfo.TabsMakedCount = 0;

                // All changes made in this block stay in memory until CommitChanges. An exception
                // before the commit writes none of the merged rows, groups or admin records.
                using (UnitOfWork session = new UnitOfWork(syncInfo.LayerSpDef))
                {
                    //Таблицы загружались с источника, это определения из sql. 
                    //Источник sql необходим когда одно окружение ссылается на другое.
                    //Чтобы и здесь и там выбиралась по умолчанию одна и таже система, система должна быть одинакова.
                    //Другими словами при импорте определения все таблицы перезаписывется.
                    if (!this.SqlIsSource)
                    {
                        // The visiting order does not matter here, because SyncTableDefines
                        // recurses into parent tables first and skips any table already marked
                        // done.
                        for (int i = 0; i < syncInfo.Tables.Count; i++)
                        {
                            if (syncInfo.Tables.Values[i].CopyMode != DataCopyModeEnum.No)
                            {
                                SyncTableDefines(session, syncInfo, syncInfo.Tables.Values[i].Name);
                            }
                        }
                    }

                    DbUserGroup adminUserGroup = null;
                    // The groups are read once. Each enum code is visited once, so a group created
                    // in this loop is never looked up again.
                    var userGroups = session.Query<DbUserGroup>().ToArray();
                    // Ensures there is one group per UserGroupEnum code, skipping Unknown. Groups
                    // that already exist keep their names, and only missing ones are created with
                    // the enum description.
                    foreach (UserGroupEnum code in Enum.GetValues(typeof(UserGroupEnum)))
                    {
                        if (code == UserGroupEnum.Unknown)
                        {
                            continue;
                        }

                        DbUserGroup currentUserGroup = userGroups.FirstOrDefault(it => it.Code == (int)code);
                        if (currentUserGroup == null)
                        {
                            currentUserGroup = new DbUserGroup(session);
                            currentUserGroup.Name = VspCommonHelper.GetDescription(code);
                            currentUserGroup.Code = (int)code;                            
                        }

                        // If no group is created or found for Admin, adminUserGroup stays null and
                        // the membership check below compares against null.
                        if (code == UserGroupEnum.Admin)
                        {
                            adminUserGroup = currentUserGroup;
                        }

                    }

                    // Loads all users into memory and compares FullName with its case folded, so
                    // "Admin" also counts as present.
                    DbUser user = session.Query<DbUser>().ToArray().FirstOrDefault(it => it.FullName.ToLower() == "admin");
                    // An existing admin account is left unchanged, including its password. Only a
                    // missing account is created, with the password "admin" (the sign-in form offers
                    // admin/admin) stored as sign-in checks it: the hash of CryptHelper.GetHashFromString.
                    if (user == null)
                    {
                        user = new DbUser(session);
                        user.Enabled = true;
                        user.Name = "admin";
                        user.Password = CryptHelper.GetHashFromString("admin");
                    }

                    //Проверяем чтоID у "admin" есть в группе "Администраторы"
                    if (session.Query<DbUserGroupItem>().FirstOrDefault(it => (it.UserId == user) && (it.UserGroupId == adminUserGroup)) == null)
                    {
                        //Запись не найдена - добавляем
                        DbUserGroupItem userGroupItem = new DbUserGroupItem(session);
                        // The new membership object is bound to the same unit of work, so it is
                        // saved together with the commit below.
                        userGroupItem.UserGroupId = adminUserGroup;
                        userGroupItem.UserId = user;
                    }

                    //Сохраняем и заново открываем сессию
                    int timeOutOld = syncInfo.Provider.CommandTimeOut;
                    try
                    {
                        // The timeout is raised only for the commit. The finally block restores
                        // the previous value even when the commit throws.
                        syncInfo.Provider.CommandTimeOut = 0;
                        session.CommitChanges();
                    }
                    finally
                    {
                        syncInfo.Provider.CommandTimeOut = timeOutOld;
                    }
                }

                //3 - Создаем индексы таблиц
                this.LastObjectName = null;
                // Clears any sub-text left over from the merge before the index step starts.
                progressInfo.SetProgressSubText("");
                progressInfo.SetProgress("Настройка индексов и связей таблиц...", 0, VspProgressBarStyle.Blocks);
                // Indexes and keys come from DbTables, the target definitions, not from the
                // dropped ones. Each index gets its own timeout swap so that one slow build is not
                // cut short.
                for (int i = 0; i < syncInfo.DbTables.Count; i++)
                {
                    DBTable table = syncInfo.DbTables.Values[i];

                    foreach (DBIndex index in table.Indexes)
                    {
                        int timeOutOld = syncInfo.Provider.CommandTimeOut;
                        try
                        {
                            syncInfo.Provider.CommandTimeOut = 0;
                            syncInfo.Provider.CreateIndex(table, index);
                        }
                        finally
                        {
                            syncInfo.Provider.CommandTimeOut = timeOutOld;
                        }
                    }
                    foreach (DBForeignKey fk in table.ForeignKeys)
                    {
                        // Only keys classified as ForeignKeyType.ForeignKey become database
                        // constraints, with their on-delete and on-update rules. Other keys still
                        // steer the parent-first merge and the parent lookups in FillRow.
                        var fkInfo = ForeignKeyHelper.GetForeiginKeyInfo(table, fk);
                        if (fkInfo.Type == ForeignKeyType.ForeignKey)
                        {
                            syncInfo.Provider.CreateForeignKey(table, fk, fkInfo.OnDelete, fkInfo.OnUpdate);
                        }
                    }

                    progressInfo.SetProgress("Настройка индексов и связей таблиц...", (i + 1) * 100 / syncInfo.DbTables.Count, VspProgressBarStyle.Blocks);
                }

                //4 - Создаем триггеры таблиц описаний
                for (int i = 0; i < syncInfo.DbTables.Count; i++)
                {
                    this.progressInfo.SetProgress("Настройка триггеров таблиц описаний...", 0, VspProgressBarStyle.Blocks);
                    DBTable table = syncInfo.DbTables.Values[i];
                    // Insert, update and delete triggers are built from the table and the full set
                    // of target tables, so that restrictions can refer to other tables.
                    if (TriggerHelper.TableHasTrigger(table))
                    {
                        syncInfo.Provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDefineTable(table, TypeTriggerEnum.INSERT, syncInfo.DbTables.Values));
                        syncInfo.Provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDefineTable(table, TypeTriggerEnum.UPDATE, syncInfo.DbTables.Values));
                        syncInfo.Provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDefineTable(table, TypeTriggerEnum.DELETE, syncInfo.DbTables.Values));
                    }
                    this.progressInfo.SetProgress("Настройка триггеров таблиц описаний...", (i + 1) * 100 / syncInfo.DbTables.Count, VspProgressBarStyle.Blocks);
                }

                //5 - Создаем триггеры таблиц данных
                this.progressInfo.SetProgress("Настройка триггеров таблиц данных...", 0, VspProgressBarStyle.Blocks);

                // Maps the names of existing poll data tables to their object and data types. The
                // lookup below uses this map to decide which data tables get triggers.
                Dictionary<string, PollDataTableInfo> pollDataTables = PollDataTableInfo.GetAllPollDataTables(syncInfo.SessionSpDef);

                if (syncInfo.ExistDbTables?.Count > 0)
                {
                    // Here the prefix is "Table_", which is narrower than the "Table" prefix used
                    // when dropping triggers. On a fresh database the null-conditional check skips
                    // the block when ExistDbTables is null.
                    DBTable[] existDataTable = syncInfo.ExistDbTables.Values.Where(c => c.Name.StartsWith("Table_")).ToArray();
                    for (int i = 0; i < existDataTable.Length; i++)
                    {
                        PollDataTableInfo pollDataTable = null;
                        if (pollDataTables.TryGetValue(existDataTable[i].Name, out pollDataTable))
                        {
                            // The trigger is built on a copy of the existing table that is renamed
                            // to the poll table's name.
                            var dbTable = VspDataHelper.CloneDbTable(existDataTable[i]);
                            dbTable.Name = pollDataTable.Name;
                            if (TriggerHelper.TableHasTrigger(dbTable))
                            {
                                syncInfo.Provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDataTable(dbTable, TypeTriggerEnum.INSERT, pollDataTable.ObjectType, pollDataTable.PollDataType));
                                syncInfo.Provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDataTable(dbTable, TypeTriggerEnum.UPDATE, pollDataTable.ObjectType, pollDataTable.PollDataType));
                                syncInfo.Provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDataTable(dbTable, TypeTriggerEnum.DELETE, pollDataTable.ObjectType, pollDataTable.PollDataType));
                            }
                        }
                        this.progressInfo.SetProgress("Настройка триггеров таблиц данных...", (i + 1) * 100 / existDataTable.Length, VspProgressBarStyle.Blocks);
                    }
                }

                if (args.DBVersionOld != null)
                {
                    //6 - Завершаем обработку заплаток
                    this.progressInfo.SetProgress("Завершение обработки данных...");
                    for (int i = 0; i < this.Helpers.Count; i++)
                    {
                        // The last helper phase, run only on upgrade, once keys, indexes and
                        // triggers exist again.
                        this.Helpers[i].WorkStep(SyncOperationStepEnum.AfterCreateTriggersAndKeys);
                    }
                }


                //7 - Применяем SQL к справочным значением
                this.progressInfo.SetProgress("Обновление справочных таблиц...");
                // Reference tables are refreshed in their own unit of work, committed with the
                // timeout swapped out. This happens after the helpers' final phase.
                using (UnitOfWork session = new UnitOfWork(syncInfo.LayerSpDef))
                {
                    //Синхронизируем ошибки
                    ErrorHelper.Sync(session);
                    //Синхронизируем единицы измерения
                    MeasureUnitHelper.Sync(session);
                    //Синхронизируем таблицу EquipTypes.PresentTableFieldName
                    EquipTypeHelper.SyncPresentTableField(session);
                    //Синхронизируем таблицу SystemMessage
                    SystemMessageHelper.Sync(session);

                    int commandTimeOutOld = syncInfo.Provider.CommandTimeOut;
                    try
                    {
                        syncInfo.Provider.CommandTimeOut = 0;
                        session.CommitChanges();
                    }
                    finally
                    {
                        syncInfo.Provider.CommandTimeOut = commandTimeOutOld;
                    }
                }

                this.progressInfo.SetProgress("Завершение обновления базы данных...");

                //8 - Обновляем значение в таблице _DbVersion
                DbSystemProperty paramDbVersion = syncInfo.SessionSpDef.Query<DbSystemProperty>().FirstOrDefault(it => it.Name == "Db.Version");
                // Db.Version is written on both paths as the two-part text of the new version. It
                // is created first if it is missing.
                if (paramDbVersion == null)
                {
                    paramDbVersion = new DbSystemProperty(syncInfo.SessionSpDef);
                    paramDbVersion.Name = "Db.Version";
                }
                paramDbVersion.Value = VspCommonHelper.GetVersionText(syncInfo.Args.DBVersionNew, 2);
                paramDbVersion.Save();

                // The identifier is generated only when it is missing, so later runs keep the same
                // value. The "D" format writes the GUID as 32 hex digits split by hyphens.
                DbSystemProperty paramDbIndent = syncInfo.SessionSpDef.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Db.Ident");
                if (paramDbIndent == null)
                {
                    paramDbIndent = new DbSystemProperty(syncInfo.SessionSpDef);
                    paramDbIndent.Name = "Db.Ident";
                    paramDbIndent.Value = Guid.NewGuid().ToString("D");
                    paramDbIndent.Save();
                }

                // Looked up again because on the fresh path paramDbState is still null at this
                // point. Ok is written only after every earlier step has succeeded.
                paramDbState = syncInfo.SessionSpDef.Query<DbSystemProperty>().FirstOrDefault(c => c.Name == "Db.State");
                if (paramDbState == null)
                {
                    paramDbState = new DbSystemProperty(syncInfo.SessionSpDef);
                    paramDbState.Name = "Db.State";
                }
                paramDbState.Value = ((int)SpDbStateEnum.Ok).ToString();
                paramDbState.Save();

                //9 - Сбрасываем таблицу событий
                int commandTimeOutOld2 = syncInfo.Provider.CommandTimeOut;
                try
                {
                    syncInfo.Provider.CommandTimeOut = 0;
                    // Deletes DbSystemDataEvent rows with a null criterion, under an unlimited
                    // timeout that is restored in the finally block.
                    syncInfo.SessionSpDef.Delete<DbSystemDataEvent>(null);
                }
                finally
                {
                    syncInfo.Provider.CommandTimeOut = commandTimeOutOld2;
                }

            }
            catch (Exception ex)
            {
                // Wraps the exception with the name of the object being processed. Otherwise it is
                // rethrown as is, which keeps the original stack trace.
                if (this.LastObjectName != null)
                {
                    throw new Exception("Остановка при обработке объекта: " + this.LastObjectName, ex);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Disposed in reverse order of creation. The null checks cover a failure that
                // happens before these objects were created.
                syncInfo.SessionSpDef?.Dispose();
                syncInfo.LayerSpDef?.Dispose();
                (syncInfo.Provider as IDisposable)?.Dispose();
            }
        }


        /// <summary>
        /// Merges the rows loaded for one table into its persistent objects, after its parent
        /// tables. It matches rows to objects on a key column, deletes objects that no row matches
        /// when that is allowed, and copies values into matched or newly created objects. Parent
        /// tables are processed even when their own CopyMode is No.
        /// </summary>
        private void SyncTableDefines(UnitOfWork session, SyncWorkInfo syncInfo, string tableName)
        {
            var tables = syncInfo.Tables;
            var dbTables = syncInfo.DbTables;
            var xpTables = syncInfo.XPTables;

            DataBaseTable dbTable = tables[tableName];
            if (dbTable.IsDone)
            {
                return;
            }
            // Marked before the recursion, so a cycle of foreign keys or restrictions ends instead
            // of recursing forever. A table inside such a cycle can then be filled before a parent
            // that is still in progress.
            dbTable.IsDone = true;

            DBTable dbTable2 = dbTables[tableName];

            //Цикл зависимостей
            foreach (DBForeignKey fk in dbTable2.ForeignKeys)
            {
                // A parent's rows must already have persistent objects, because FillRow resolves
                // foreign key values through GetParentObject.
                SyncTableDefines(session, syncInfo, fk.PrimaryKeyTable);
            }

            DbTrigger dbTriggerBeforeInsert = TriggerHelper.GetDbTriggerOfDefineTable(dbTable2, TypeTriggerEnum.INSERT, syncInfo.DbTables.Values);
            foreach (DbTriggerRestriction r in dbTriggerBeforeInsert.Restrictions)
            {
                SyncTableDefines(session, syncInfo, r.Table);
            }

            XPClassInfo cur = xpTables[tableName];
            // Only the first primary key column is used, so with a composite key the other columns
            // play no part in matching.
            string keyColumnName = dbTable2.PrimaryKey.Columns.Cast<string>().FirstOrDefault();
            DBColumn pkColumn = dbTable2.Columns.FirstOrDefault(it => it.Name.ToLowerInvariant() == keyColumnName.ToLowerInvariant());

            string customFieldName = null;
            HashSet<string> SkipFields = new HashSet<string>();
            // An identity key is never written, so the database assigns it.
            if (pkColumn.IsIdentity)
            {
                SkipFields.Add(keyColumnName);
            }

            // Fields used for optimistic locking are left for XPO to manage, and FillRow does not
            // copy them.
            foreach (OptimisticLockingAttribute attr in cur.ClassType.GetCustomAttributes(typeof(OptimisticLockingAttribute), true) as OptimisticLockingAttribute[])
            {
                if (attr.Enabled)
                {
                    SkipFields.Add(attr.FieldName);
                }
            }

            bool IsKeyIdentity = pkColumn.IsIdentity;
            bool IsExistUid = dbTable2.Columns.Any(it => it.Name.ToLower() == "uid");
            // Every mode except IfExistParent fills rows. With IfExistParent the fill loop below
            // is skipped, and only unmatched objects may be deleted.
            bool deleteNotExist = (dbTable.CopyMode != DataCopyModeEnum.IfExistParent);
            List<XPBaseObject> skipObjects = new List<XPBaseObject>();
            // The match key is a non-identity primary key. An identity key requires a custom-field
            // copy mode that supplies CustomFieldName; any other mode throws
            // NotSupportedException.
            if (!IsKeyIdentity)
            {
                customFieldName = keyColumnName;
            }
            else if (dbTable.CopyMode == DataCopyModeEnum.SelectedByCustomField || dbTable.CopyMode == DataCopyModeEnum.AllByCustomField)
            {
                customFieldName = dbTable.CustomFieldName;
            }
            else
            {
                throw new NotSupportedException();
            }
            // Loads every object whose key field is not null. With XPO's GetObjects, 0 means no
            // row limit, and the two true flags include deleted objects and force a reload.
            List<XPBaseObject> persisitents = session.GetObjects(cur, new NotOperator(new NullOperator(customFieldName)), null, 0, true, true).Cast<XPBaseObject>().ToList();
            Dictionary<object, List<XPBaseObject>> persisitentsDictionary = new Dictionary<object, List<XPBaseObject>>();

            XPMemberInfo customFieldMemberInfo = cur.FindMember(customFieldName);
            foreach (XPBaseObject baseObject in persisitents)
            {
                // Keys are normalised the same way as the file rows below: strings are lowercased,
                // and references are turned into their id. For example, "Pump" in the database and
                // "pump" in the file land in the same bucket.
                object customValue = customFieldMemberInfo.GetValue(baseObject);

                string customValueStr = customValue as string;
                if (customValueStr != null)
                {
                    customValue = customValueStr.ToLower();
                }

                if (customFieldMemberInfo.ReferenceType != null)
                {
                    customValue = customFieldMemberInfo.ReferenceType.GetId(customValue);
                }

                List<XPBaseObject> objs = null;
                if (!persisitentsDictionary.TryGetValue(customValue, out objs))
                {
                    objs = new List<XPBaseObject>();
                    persisitentsDictionary[customValue] = objs;
                }

                objs.Add(baseObject);
            }

            // Groups the file rows by the same normalised key. A row that has no value for the key
            // column takes no part in the merge.
            Dictionary<object, List<DataBaseTableRow>> needToCreateByCustom = new Dictionary<object, List<DataBaseTableRow>>();
            foreach (DataBaseTableRow row in dbTable.Rows)
            {
                if (row.Values.ContainsKey(customFieldName))
                {
                    object customValue = row.Values[customFieldName];

                    string customValueStr = customValue as string;
                    if (customValueStr != null)
                    {
                        customValue = customValueStr.ToLower();
                    }

                    List<DataBaseTableRow> objs = null;
                    if (!needToCreateByCustom.TryGetValue(customValue, out objs))
                    {
                        objs = new List<DataBaseTableRow>();
                        needToCreateByCustom[customValue] = objs;
                    }
                    objs.Add(row);
                }
            }

            // When the key is a real column value, or the table has a uid column, objects whose
            // key does not appear in the file are queued for deletion. For example, database keys
            // 1, 2 and 3 against file keys 1 and 3 delete object 2. Identity tables without uid
            // keep such objects.
            if (!IsKeyIdentity || IsExistUid)
            {
                foreach (var kv in persisitentsDictionary.ToArray())
                {
                    if (!needToCreateByCustom.ContainsKey(kv.Key))
                    {
                        foreach (XPBaseObject baseObject in kv.Value)
                        {
                            skipObjects.Add(baseObject);
                        }
                        persisitentsDictionary.Remove(kv.Key);
                    }
                }
            }


            if (deleteNotExist)
            {
                foreach (var kv in needToCreateByCustom)
                {
                    // Only the first file row for each key is used, and later duplicates are
                    // ignored.
                    DataBaseTableRow first = kv.Value.First();
                    List<XPBaseObject> persisitents2 = null;
                    if (persisitentsDictionary.TryGetValue(kv.Key, out persisitents2))
                    {
                        // When several objects share one key, the first is kept and updated, and
                        // the rest are queued for deletion.
                        if (persisitents2.Count > 1)
                        {
                            foreach (XPBaseObject p in persisitents2.Skip(1).ToArray())
                            {
                                skipObjects.Add(p);
                            }
                            persisitents2.RemoveRange(1, persisitents2.Count - 1);
                        }
                        first.PersistentObject = persisitents2.First();
                    }
                    if (first.PersistentObject == null)
                    {
                        // A key with no matching object gets a new object in the unit of work, and
                        // it is recorded in the dictionary as well.
                        first.PersistentObject = (XPBaseObject)cur.CreateNewObject(session);
                        persisitentsDictionary[kv.Key] = new List<XPBaseObject>();
                        persisitentsDictionary[kv.Key].Add(first.PersistentObject);
                    }
                    FillRow(first, dbTable2, session, SkipFields, syncInfo, cur, dbTriggerBeforeInsert);
                }
            }

            if (skipObjects.Count > 0)
            {
                // Deleting an equipment type parameter also deletes the DbSetParam rows that point
                // at it.
                if (tableName == "EquipTypeParam")
                {
                    DbEquipTypeParam[] equipTypeParamsToDelete = skipObjects.OfType<DbEquipTypeParam>().ToArray();
                    skipObjects.AddRange(session.Query<DbSetParam>().Where(it => equipTypeParamsToDelete.Contains(it.EquipTypeParamId)));
                }

                foreach (XPBaseObject o in skipObjects)
                {
                    // Only marks the objects for deletion in the unit of work. The rows go when
                    // Sync commits.
                    o.Delete();
                }
            }

            dbTable.IsDone = true;
        }

        /// <summary>
        /// Copies one file row into its persistent object, column by column, skipping the identity
        /// and locking fields. A column that is missing from the row sets the member to null.
        /// Foreign key values are swapped for the parent's persistent object using the parent's
        /// first key column, and trigger-restriction fields are then swapped through the
        /// restriction's table.
        /// </summary>
        private void FillRow(DataBaseTableRow row, DBTable dbTable, UnitOfWork session, HashSet<string> skipFields, SyncWorkInfo syncInfo, XPClassInfo classInfo, DbTrigger trigger)
        {
            foreach (DBColumn column in dbTable.Columns)
            {
                if (!skipFields.Contains(column.Name))
                {
                    object value = null;
                    var mInfo = classInfo.FindMember(column.Name);
                    if (row.Values.ContainsKey(column.Name))
                    {
                        value = row.Values[column.Name];

                        foreach (var fk in dbTable.ForeignKeys)
                        {
                            if (fk.Columns.Contains(column.Name))
                            {
                                value = GetParentObject(session, syncInfo, fk.PrimaryKeyTable, fk.PrimaryKeyTableKeyColumns.Cast<string>().First(), value);
                                break;
                            }
                        }

                        foreach (var r in trigger.Restrictions)
                        {
                            if (r.Field == column.Name)
                            {
                                value = GetParentObject(session, syncInfo, r.Table, r.Field, value);
                                break;
                            }
                        }


                    }
                    mInfo.SetValue(row.PersistentObject, value);
                }
            }
        }

        /// <summary>
        /// Finds the parent row by comparing the field with Equals, which checks both type and
        /// value with no case folding, so a boxed int does not match a boxed long. It returns that
        /// row's persistent object. That object is null for duplicate rows and for rows in tables
        /// whose fill loop was skipped.
        /// </summary>
        private object GetParentObject(UnitOfWork session, SyncWorkInfo syncInfo, string tableName, string FieldName, object value)
        {
            DataBaseTableRow parentRow = (syncInfo.Tables[tableName].Rows.FirstOrDefault(it => it.Values[FieldName].Equals(value)));
            if (parentRow == null)
            {
                // No loaded parent row has the value, so the merge stops and names the parent
                // table and the value it looked for.
                throw new Exception(string.Format("Не найдена запись в родительской таблице '{0}' с Id = '{1}'", tableName, value));
            }

            value = parentRow.PersistentObject;

            return value;
        }
    }
}
