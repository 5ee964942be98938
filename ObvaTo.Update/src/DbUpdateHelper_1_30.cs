/*
 * Brings a database from any 1.30.x version below 1.30.36 up to date in the
 * AfterRemoveTriggersAndKeys step. It does this through a chain of blocks in ascending threshold
 * order, each running when VspCompareTo of the old version against the block's threshold returns
 * -1. Schema changes go through the base helpers. Data moves use an XPO session and units of work
 * over one data layer, with class infos built from the table descriptions cached in
 * SyncInfo.ExistDbTables. Long statements run with the provider command timeout set to 0 and
 * restored in finally. The web view block parses old JSON through OldWebViewData and writes rows
 * through CreateWebViewDbProperties.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    /// <summary>
    /// Passes 1.30.36 to the base, the same value as the last threshold checked in WorkStep, so
    /// every block's threshold is at or below it.
    /// </summary>
    public class DbUpdateHelper_1_30 : DbUpdateHelper
    {
        /// <summary>
        /// Для новой версии (конструктор)
        /// </summary>
        /// <param name="syncBase">Ссылка на объект Sync, нужна для работы с функциями отображения статуса</param>
        public DbUpdateHelper_1_30(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo, new Version(1, 30, 36)) { }

        /// <summary>
        /// Новая версия
        /// </summary>
        /// <param name="step">Шаг выполнения</param>
        public override void WorkStep(SyncOperationStepEnum step)
        {
            // A fresh dictionary is made per call; the class infos built with
            // CreateXPClassInfoByTableAlwaysCreateNew in the blocks below are created on it, and
            // the data layer is built over it so the session can read and write those ad hoc
            // classes.
            var xpDict = new ReflectionDictionary();
            // The data layer and the session inside it are shared by every block and disposed when
            // the step finishes; the units of work below open on the same data layer.
            using (VspSimpleDataLayer dl =
                VspSimpleDataLayer.CreateSchemaAlreadyExists(xpDict, SyncInfo.Provider))
            {
                using (Session session = new Session(dl))
                {
                    // Only AfterRemoveTriggersAndKeys is handled, so for any other step the method
                    // just opens and closes the data layer and session.
                    switch (step)
                    {
                        case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:
                            // Таблицы добавить, потом переименовать
                            if ((VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 1)) == -1) && (!ExistTable("BalanceGroupProperty")))
                            {// создать таблицу
                                // Created only when the old version is below 1.30.1 and the table
                                // is missing, so a rerun does not try to create it twice. The
                                // fourth AddColumn argument is nullability, as the 1.30.32 SQL
                                // shows for the table built the same way (false for the NOT NULL
                                // Code, true for the NULL scope columns); Id is the only column
                                // passing true in the last argument.
                                var table = new DBTable("BalanceGroupProperty");
                                AddPrimaryKey(table, "Id");
                                AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(table, "BalanceGroupId", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "Name", DBColumnType.String, false, 100, false);
                                AddColumn(table, "Value", DBColumnType.String, false, 0, false);
                                AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                CreateTable(table);
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 3)) == -1)
                            {// измениль тип колонки
                                // SubGroup is reshaped as a non-nullable Int32 on both tables
                                // through the helper that also receives the data layer and a
                                // value: 3 for UserBalanceGroup, 1 for UserNode.
                                UpdateColumnWithDefValue("UserBalanceGroup", "SubGroup", DBColumnType.Int32, false, 0, dl, 3);
                                UpdateColumnWithDefValue("UserNode", "SubGroup", DBColumnType.Int32, false, 0, dl, 1);
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 6)) == -1)
                            {// создать таблицу
                                // Each of the two tables is guarded separately, so a database that
                                // already has one of them still gets the other.
                                if (!ExistTable("NodeProperty"))
                                {// создать таблицу
                                    var table = new DBTable("NodeProperty");
                                    AddPrimaryKey(table, "Id");
                                    AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(table, "NodeId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(table, "Name", DBColumnType.String, false, 100, false);
                                    AddColumn(table, "Value", DBColumnType.String, false, 0, false);
                                    AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                    CreateTable(table);
                                }
                                if (!ExistTable("MeasureSchemeListProperty"))
                                {// создать таблицу
                                    var table = new DBTable("MeasureSchemeListProperty");
                                    AddPrimaryKey(table, "Id");
                                    AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(table, "MeasureSchemeListId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(table, "Name", DBColumnType.String, false, 100, false);
                                    AddColumn(table, "Value", DBColumnType.String, false, 0, false);
                                    AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                    CreateTable(table);
                                }
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 7)) == -1)
                            {// удалить колонки, изменить значения
                                // The four UserNotification columns are dropped first, then
                                // Priority is reshaped as a non-nullable Int32 with value 2.
                                DropColumn("UserNotification", "Active");
                                DropColumn("UserNotification", "AllowSendSms");
                                DropColumn("UserNotification", "AllowSendEmail");
                                DropColumn("UserNotification", "AllowSendRange");

                                UpdateColumnWithDefValue("UserNotification", "Priority", DBColumnType.Int32, false, 0, dl, 2);

                                // Saved so the finally below can put the provider's timeout back
                                // even when one of the column updates throws; the same save, set
                                // to 0 and restore pattern recurs in later blocks.
                                int timeout = SyncInfo.Provider.CommandTimeOut;
                                try
                                {
                                    SyncInfo.Provider.CommandTimeOut = 0;
                                    // All three SystemMessageUser changes share the timeout of 0;
                                    // ErrorSendEmail and ErrorSendSms are nullable here and are
                                    // dropped again by the 1.30.9 block, so a database below
                                    // 1.30.7 adds and then removes them in one run.
                                    UpdateColumnWithDefValue("SystemMessageUser", "Priority", DBColumnType.Int32, false, 0, dl, 2);
                                    UpdateColumnWithDefValue("SystemMessageUser", "ErrorSendEmail", DBColumnType.Int32, true, 0, dl, 0);
                                    UpdateColumnWithDefValue("SystemMessageUser", "ErrorSendSms", DBColumnType.Int32, true, 0, dl, 0);
                                }
                                finally { SyncInfo.Provider.CommandTimeOut = timeout; }
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 8)) == -1)
                            {// 8 - исправлена проверка в методе Table_GallezaTSRK_NaturalDay_IndexesManyColumn.CreateTable()
                                // The hourly, daily and monthly tables of both the natural and the
                                // present kind are listed by name, six in all.
                                foreach (var tableName in new string[]
                                {
                                    "Table_GallezaTSRK_Natural_Hour",
                                    "Table_GallezaTSRK_Natural_Day",
                                    "Table_GallezaTSRK_Natural_Month",
                                    "Table_GallezaTSRK_Present_Hour",
                                    "Table_GallezaTSRK_Present_Day",
                                    "Table_GallezaTSRK_Present_Month",
                                })
                                {
                                    // Checks the cached table list rather than querying the
                                    // database, so a table missing from SyncInfo.ExistDbTables is
                                    // skipped.
                                    if (SyncInfo.ExistDbTables.TryGetValue(tableName, out _))
                                    {
                                        int timeout = SyncInfo.Provider.CommandTimeOut;
                                        try
                                        {
                                            // t takes the values 1 and 2, so the columns t1 and t2
                                            // are each made nullable Double in every listed table
                                            // that exists.
                                            for (int t = 1; t <= 2; t++)
                                            {
                                                UpdateColumn(tableName, $"t{t}", DBColumnType.Double, true, 0);
                                            }
                                        }
                                        finally { SyncInfo.Provider.CommandTimeOut = timeout; }
                                    }
                                }
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 9)) == -1)
                            {// удалить колонку
                                // Drops the two error flags before adding EmailDone and SmsDone as
                                // non-nullable Boolean with value true, both under a timeout of 0.
                                DropColumn("SystemMessageUser", "ErrorSendEmail");
                                DropColumn("SystemMessageUser", "ErrorSendSms");

                                int timeout = SyncInfo.Provider.CommandTimeOut;
                                try
                                {
                                    SyncInfo.Provider.CommandTimeOut = 0;
                                    UpdateColumnWithDefValue("SystemMessageUser", "EmailDone", DBColumnType.Boolean, false, 0, dl, true);
                                    UpdateColumnWithDefValue("SystemMessageUser", "SmsDone", DBColumnType.Boolean, false, 0, dl, true);
                                }
                                finally { SyncInfo.Provider.CommandTimeOut = timeout; }
                            }

                            // Ensures tariff energy columns in the hourly, daily and monthly
                            // tables of each scheme that has a channel of type 21, then removes
                            // present ES statistics once the timeout has been restored.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 10)) == -1)
                            {// удалить кривую статистику
                                int timeout = SyncInfo.Provider.CommandTimeOut;
                                try
                                {// долго выполнится
                                    SyncInfo.Provider.CommandTimeOut = 0;

                                    string[] schemeChannelsEnergy = new string[] { "Hour", "Day", "Month" };
                                    string[] schemeChannelTypeExtensionsProps = new string[] { "ElectricEnergyActive", "ElectricEnergyReactive", };

                                    // Class infos are built from the cached descriptions of Scheme
                                    // and SchemeChannel, so both tables must be present in
                                    // SyncInfo.ExistDbTables.
                                    var xpClassInfo0 = xpDict.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["Scheme"]);
                                    var xpClassInfo1 = xpDict.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SchemeChannel"]);
                                    var criteriaSchemeChannel = CriteriaOperator.Parse("[ChannelType] = 21");
                                    // GetObjects with sorting null, top 0 and selectDeleted true
                                    // loads every matching SchemeChannel row, including ones
                                    // marked deleted; grouping by SchemeId yields one group per
                                    // scheme holding all of its type 21 channels.
                                    var groupsSchemes = session.GetObjects(xpClassInfo1, criteriaSchemeChannel, null, 0, true, true)
                                        .Cast<XPBaseObject>()
                                        .GroupBy(it => (int)it.GetMemberValue("SchemeId")).ToArray();
                                    // Loads the Scheme rows for all grouped ids in one call,
                                    // reading from the database because the third argument is
                                    // true, and indexes them by Id for the lookup below.
                                    var idToGuidSchemes = session.GetObjectsByKey(xpClassInfo0, groupsSchemes.Select(it => it.Key).ToArray(), true)
                                        .Cast<XPBaseObject>().ToDictionary(it => (int)it.GetMemberValue("Id"));

                                    foreach (var item in groupsSchemes)
                                    {
                                        string name;
                                        // ParseExact with "D" accepts only the hyphenated
                                        // 36-character form and throws FormatException otherwise;
                                        // formatting with "N" then drops the hyphens, giving 32
                                        // hex digits for the table name.
                                        Guid guid = Guid.ParseExact((string)idToGuidSchemes[item.Key].GetMemberValue("Guid"), "D");
                                        name = guid.ToString("N");
                                        foreach (var itemT in schemeChannelsEnergy)
                                        {
                                            // With itemT "Day" the name becomes Table_Scheme_G
                                            // followed by the 32 digits and _Day; tables that are
                                            // not present are skipped by the ExistTable check.
                                            var tableName = $"Table_Scheme_G{name}_{itemT}";
                                            if (ExistTable(tableName))
                                            {
                                                foreach (var test in item)
                                                {
                                                    var number = (int)test.GetMemberValue("Number");
                                                    foreach (var itemP in schemeChannelTypeExtensionsProps)
                                                    {
                                                        // For channel Number 2 and ElectricEnergyActive this
                                                        // gives ES_Tarif#2_ElectricEnergyActive, and the
                                                        // next call adds the same name with _Total; every
                                                        // channel of the scheme thus gets four nullable
                                                        // Double columns per existing table.
                                                        var columnName = $"ES_Tarif#{number}_{itemP}";
                                                        UpdateColumn(tableName, columnName, DBColumnType.Double, true, 0);
                                                        columnName += "_Total";
                                                        UpdateColumn(tableName, columnName, DBColumnType.Double, true, 0);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                finally { SyncInfo.Provider.CommandTimeOut = timeout; }

                                // удалить кривую графику и статистику
                                DeletePresentStatistic(dl, SchemeSystemTypeEnum.ES);
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 11)) == -1)
                            {
                                // NetworkProtocol on GroupConnection becomes a nullable Int32.
                                UpdateColumn("GroupConnection", "NetworkProtocol", DBColumnType.Int32, true, 0);
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 12)) == -1)
                            {// 12 - перенести всегда установленные свойства для системных узлов в Notification
                                // Moves the Notification.* properties of the system node named by
                                // Common.CommonTasksSystemNode from SystemNodeProperty into
                                // SystemProperty.
                                var xpClassInfo0 = xpDict.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemProperty"]);
                                var xpClassInfo1 = xpDict.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemNodeProperty"]);
                                var criteriaOperator = CriteriaOperator.Parse("StartsWith([Name], ?)", "Notification.");
                                // Runs only while SystemProperty holds no Notification.* names, so
                                // once any such row exists the move is not repeated.
                                if (session.GetObjectCount(xpClassInfo0, criteriaOperator) == 0)
                                { // все записи удалены, нужно наоборот
                                  // Заодно - вернуть на место!
                                    CriteriaOperatorCollection collection = new CriteriaOperatorCollection();
                                    collection.Add(new OperandProperty("Value"));
                                    var propertyNotificationSystemNode = collection;
                                    criteriaOperator = CriteriaOperator.Parse("[Name] = ?", "Common.CommonTasksSystemNode");
                                    // SelectData with selectDeleted true and top 1 returns at most
                                    // one row holding Value; FirstOrDefault gives null when there
                                    // is no Common.CommonTasksSystemNode property.
                                    var resultSystemNodeId = session.SelectData(xpClassInfo0, propertyNotificationSystemNode, criteriaOperator, true, 1, null).FirstOrDefault();
                                    // The stored value must be a string that parses as an int; if
                                    // it is missing, of another type or not numeric, nothing is
                                    // copied and nothing is deleted.
                                    if (resultSystemNodeId != null && resultSystemNodeId.Length == 1 && int.TryParse((string)resultSystemNodeId[0], out int systemNodeId))
                                    {
                                        CriteriaOperatorCollection collection2 = new CriteriaOperatorCollection();
                                        collection2.Add(new OperandProperty("Name"));
                                        collection2.Add(new OperandProperty("Value"));
                                        propertyNotificationSystemNode = collection2;
                                        criteriaOperator = CriteriaOperator.Parse("[SystemNodeId] = ? and StartsWith([Name], ?)", systemNodeId, "Notification.");
                                        // Reads Name and Value of every Notification.* row of that
                                        // one node, including ones marked deleted, with no row
                                        // limit.
                                        var notificationSystemNodes = session.SelectData(xpClassInfo1, propertyNotificationSystemNode, criteriaOperator, true, 0, null);
                                        // A separate unit of work collects the new SystemProperty
                                        // objects and writes them all in one CommitChanges.
                                        using (UnitOfWork uow = new UnitOfWork(dl))
                                        {
                                            foreach (var item in notificationSystemNodes)
                                            {
                                                var objNew = (XPBaseObject)xpClassInfo0.CreateNewObject(uow);
                                                objNew.SetMemberValue("Name", item[0]);
                                                objNew.SetMemberValue("Value", item[1]);
                                                // Each copied row starts at RowVersion 0; item[0]
                                                // and item[1] follow the Name, Value order of
                                                // collection2.
                                                objNew.SetMemberValue("RowVersion", 0);
                                            }
                                            uow.CommitChanges();
                                        }
                                        criteriaOperator = CriteriaOperator.Parse("StartsWith([Name], ?)", "Notification.");
                                        // Runs after the commit, so the copies exist before the
                                        // originals go; the criterion has no SystemNodeId
                                        // condition, so Notification.* rows of every system node
                                        // are deleted, not only those of the node that was copied.
                                        session.Delete(xpClassInfo1, criteriaOperator);
                                    }
                                }
                            }

                            // Adds a nullable Int32 SourceRowVersion column to every cached
                            // Table_Scheme_G table that has a MeasureSchemeId column; other scheme
                            // tables are left alone.
                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 13)) == -1)
                            {// 13 - поддержка при импорте SourceRowVersion
                                int timeout = SyncInfo.Provider.CommandTimeOut;
                                try
                                {
                                    SyncInfo.Provider.CommandTimeOut = 0;
                                    // Iterates the cached table list, so only tables known to
                                    // SyncInfo.ExistDbTables are considered, and ExistColumn
                                    // decides for each one.
                                    foreach (var item in SyncInfo.ExistDbTables)
                                    {
                                        if (item.Key.StartsWith("Table_Scheme_G"))
                                        {
                                            if (ExistColumn(item.Key, "MeasureSchemeId"))
                                            {
                                                UpdateColumn(item.Key, "SourceRowVersion", DBColumnType.Int32, true, 0);
                                            }
                                        }
                                    }
                                }
                                finally { SyncInfo.Provider.CommandTimeOut = timeout; }
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 16)) == -1)
                            {// удалить данные по всем приборам
                                // Both deletions run again in the 1.30.24 and 1.30.27 blocks, so a
                                // database below 1.30.16 clears each kind twice in one run.
                                DeletePresentStatisticForAllEquips(dl);
                                DeletePresentStatisticForAllMeasureSchemes(dl);
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 19)) == -1)
                            {// 19 - свойства для web-сервиса
                                // Migrates the old per-user Web.Value JSON settings into separate
                                // View.Web.* properties. They become system properties taken from
                                // the admin, or user properties for each user who had settings.
                                var xpClassInfo0 = xpDict.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["User"]);
                                CriteriaOperatorCollection collection = new CriteriaOperatorCollection();
                                collection.Add(new OperandProperty("Id"));

                                // Looks up users named admin, excluding rows marked deleted; the
                                // migration continues only if exactly one such row is found and
                                // its Id comes back as an int.
                                var resultAdminIds = session.SelectData(xpClassInfo0, collection, CriteriaOperator.Parse($"[Name] = 'admin'"), false, 0, null);
                                if (resultAdminIds != null && resultAdminIds.Count == 1 && resultAdminIds[0].Length > 0)
                                {
                                    object objAdminId = resultAdminIds[0][0];
                                    if (objAdminId is int adminId)
                                    {
                                        var xpClassInfo1 = xpDict.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemProperty"]);
                                        var xpClassInfo2 = xpDict.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["UserProperty"]);

                                        // Both counts must be zero below, so existing View.Web.*
                                        // rows in either table stop the migration and a rerun
                                        // changes nothing.
                                        int systemCount = session.GetObjectCount(xpClassInfo1, CriteriaOperator.Parse($"StartsWith([Name], 'View.Web.')"));
                                        int userCount = session.GetObjectCount(xpClassInfo2, CriteriaOperator.Parse($"StartsWith([Name], 'View.Web.')"));

                                        collection = new CriteriaOperatorCollection();
                                        collection.Add(new OperandProperty("Id"));
                                        collection.Add(new OperandProperty("UserId"));
                                        collection.Add(new OperandProperty("Name"));
                                        collection.Add(new OperandProperty("Value"));
                                        // Columns arrive in the order Id, UserId, Name, Value, so
                                        // c[1] below is the user id and c[3] the JSON text.
                                        var resultUsers = session.SelectData(xpClassInfo2, collection, CriteriaOperator.Parse($"[Name] = 'Web.Value'"), false, 0, null);

                                        // если нет данных, то делать не надо ничего
                                        if (systemCount == 0 && userCount == 0 && resultUsers.Count > 0)
                                        {
                                            OldWebViewData props = null;
                                            // If the admin has a Web.Value row whose JSON sets
                                            // useAdminSettings to true, those settings become the
                                            // system ones; otherwise props stays null and the
                                            // per-user branch runs.
                                            var adminUser = resultUsers.FirstOrDefault(c => (int)c[1] == adminId);
                                            if (adminUser != null)
                                            {
                                                var oldProps = OldWebViewData.Parse((string)adminUser[3]);
                                                if (oldProps.useAdminSettings)
                                                {// системные всегда доступны
                                                    props = oldProps;
                                                }
                                            }

                                            collection = new CriteriaOperatorCollection();
                                            collection.Add(new OperandProperty("Id"));
                                            collection.Add(new OperandProperty("UserGroup"));
                                            // Loads Id and UserGroup of every user with no
                                            // criterion; both branches use this list.
                                            var resultUserIds = session.SelectData(xpClassInfo0, collection, null, false, 0, null);

                                            if (props != null)
                                            {// системные настройки
                                                using (var uow = new UnitOfWork(dl))
                                                {
                                                    // Writes the five View.Web.* system properties from
                                                    // the admin's settings into SystemProperty within
                                                    // the same unit of work.
                                                    CreateWebViewDbProperties(uow, xpClassInfo1, props);

                                                    foreach (var item in resultUserIds)
                                                    {
                                                        // item[1] is UserGroup; each admin user gets
                                                        // Rights.Web.View.Edit set to the string False,
                                                        // committed together with the system properties.
                                                        if ((int)item[1] == (int)UserGroupEnum.Admin)
                                                        {// администраторам добавить запрет на редактирование
                                                            var obj = (XPBaseObject)xpClassInfo2.CreateNewObject(uow);
                                                            obj.SetMemberValue("UserId", (int)item[0]);
                                                            obj.SetMemberValue("Name", $"Rights.Web.View.Edit");
                                                            obj.SetMemberValue("Value", bool.FalseString);
                                                            obj.SetMemberValue("RowVersion", 0);
                                                        }
                                                    }
                                                    uow.CommitChanges();
                                                }
                                            }
                                            else
                                            {
                                                // Maps user Id to parsed settings for every user
                                                // that has a Web.Value row; Web.Value rows whose
                                                // UserId matches no user are not migrated but are
                                                // still deleted below.
                                                var mapUsers = new Dictionary<int, OldWebViewData>();
                                                // если есть какие-то данные, то нужно их оставить в юзерах
                                                foreach (var user in resultUserIds)
                                                {
                                                    var user2 = resultUsers.FirstOrDefault(c => (int)c[1] == (int)user[0]);
                                                    if (user2 != null)
                                                    {
                                                        // Parsing throws on text that is not a JSON object,
                                                        // which stops the whole step before anything in this
                                                        // branch is committed.
                                                        var oldProps = OldWebViewData.Parse((string)user2[3]);
                                                        mapUsers[(int)user[0]] = oldProps;
                                                    }
                                                }
                                                using (var uow = new UnitOfWork(dl))
                                                {
                                                    foreach (var entry in mapUsers)
                                                    {
                                                        // новые
                                                        CreateWebViewDbProperties(uow, xpClassInfo2, entry.Value)
                                                            .ForEach(c => c.SetMemberValue("UserId", entry.Key));
                                                    }
                                                    uow.CommitChanges();
                                                }
                                            }

                                            // Runs after either branch has committed and removes
                                            // every Web.Value row, including those of users
                                            // without a migrated entry.
                                            session.Delete(xpClassInfo2, CriteriaOperator.Parse($"[Name]= 'Web.Value'"));
                                        }
                                    }
                                }
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 22)) == -1)
                            { // 22 - полиморфизм SystemMessage и SystemMessageStatus
                                // Replaces the three separate reference columns of SystemMessage
                                // and SystemMessageStatus with one ObjectType and ObjectId pair.
                                string[] tables = new string[] { nameof(SystemMessage), nameof(SystemMessageStatus) };

                                foreach (var item in tables)
                                {
                                    // Only tables that still have all three old columns are
                                    // converted, so after the drops below a rerun skips them.
                                    if (ExistColumn(item, "SystemNodeId") && ExistColumn(item, "GroupConnectionId")
                                        && ExistColumn(item, "EquipId"))
                                    {
                                        // Both columns are added as nullable first so they can
                                        // exist before the rows have values.
                                        UpdateColumn(item, "ObjectType", DBColumnType.Byte, true, 0);
                                        UpdateColumn(item, "ObjectId", DBColumnType.Int32, true, 0);

                                        int timeout = SyncInfo.Provider.CommandTimeOut;
                                        try
                                        {
                                            Sync.progressInfo.SetProgressSubText($"Таблица: \"{item}\"");
                                            SyncInfo.Provider.CommandTimeOut = 0;

                                            // The CASE order sets priority: SystemNodeId, then
                                            // GroupConnectionId, then EquipId, and otherwise type
                                            // 1 with id 0. A row with SystemNodeId null,
                                            // GroupConnectionId 5 and EquipId 9 gets ObjectType 3
                                            // and ObjectId 5.
                                            string sqlCommand = $@"UPDATE [{item}]
											   SET [ObjectType] = 
												CASE
													WHEN SystemNodeId is not null THEN 2
													WHEN GroupConnectionId is not null THEN 3
													WHEN EquipId is not null THEN 4
													ELSE 1
												END
												  ,[ObjectId] = 
												CASE
													WHEN SystemNodeId is not null THEN SystemNodeId
													WHEN GroupConnectionId is not null THEN GroupConnectionId
													WHEN EquipId is not null THEN EquipId
													ELSE 0
												END";

                                            // A single UPDATE with no WHERE clause covers the
                                            // whole table, run under a timeout of 0.
                                            session.ExecuteNonQuery(sqlCommand);
                                        }
                                        finally
                                        {
                                            // Restoring the timeout and clearing the progress text
                                            // happen in finally, so both are reset even when the
                                            // UPDATE fails.
                                            SyncInfo.Provider.CommandTimeOut = timeout;
                                            Sync.progressInfo.SetProgressSubText("");
                                        }

                                        // The columns are made non-nullable only after the UPDATE
                                        // has filled every row. The old columns are dropped last,
                                        // so their values have already been read.
                                        UpdateColumn(item, "ObjectType", DBColumnType.Byte, false);
                                        UpdateColumn(item, "ObjectId", DBColumnType.Int32, false);

                                        DropColumn(item, "SystemNodeId");
                                        DropColumn(item, "GroupConnectionId");
                                        DropColumn(item, "EquipId");
                                    }
                                }
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 24)) == -1)
                            {
                                // Repeats the measure scheme part of the 1.30.16 deletion for
                                // databases below 1.30.24.
                                DeletePresentStatisticForAllMeasureSchemes(dl);
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 27)) == -1)
                            {
                                // Repeats the equipment part of the 1.30.16 deletion for databases
                                // below 1.30.27.
                                DeletePresentStatisticForAllEquips(dl);
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 29)) == -1)
                            { // 29 - для итегро сообщений
                                int timeout = SyncInfo.Provider.CommandTimeOut;
                                try
                                {
                                    // Code becomes a non-nullable Int16 with value 0 and the four
                                    // scope columns become nullable, all under a timeout of 0.
                                    SyncInfo.Provider.CommandTimeOut = 0;
                                    // "нормализация"
                                    UpdateColumnWithDefValue(nameof(SystemMessage), nameof(SystemMessage.Code), DBColumnType.Int16, false, 0, dl, 0);
                                    UpdateColumn(nameof(SystemMessage), nameof(SystemMessage.ScopeSystemType), DBColumnType.Int16, true, 0);
                                    UpdateColumn(nameof(SystemMessage), nameof(SystemMessage.ScopeChannelType), DBColumnType.Byte, true, 0);
                                    UpdateColumn(nameof(SystemMessage), nameof(SystemMessage.ScopeChannelNumber), DBColumnType.Byte, true, 0);
                                    UpdateColumn(nameof(SystemMessage), nameof(SystemMessage.ScopeChannelIsExclude), DBColumnType.Boolean, true, 0);
                                }
                                finally { SyncInfo.Provider.CommandTimeOut = timeout; }

                                if (!ExistTable("SystemMessageStatusCode"))
                                {// создать таблицу
                                    // Id passes false in the last argument here, unlike the
                                    // property tables above, and the 1.30.32 block rebuilds this
                                    // table when its Id is not an identity column.
                                    var table = new DBTable("SystemMessageStatusCode");
                                    AddPrimaryKey(table, "Id");
                                    AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                    AddColumn(table, "SystemMessageStatusId", DBColumnType.Int32, false, 0, false);
                                    AddColumn(table, "Code", DBColumnType.Int16, false, 0, false);
                                    AddColumn(table, "ScopeSystemType", DBColumnType.Int16, true, 0, false);
                                    AddColumn(table, "ScopeChannelType", DBColumnType.Byte, true, 0, false);
                                    AddColumn(table, "ScopeChannelNumber", DBColumnType.Byte, true, 0, false);
                                    AddColumn(table, "ScopeChannelIsExclude", DBColumnType.Boolean, true, 0, false);
                                    CreateTable(table);
                                }
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 31)) == -1)
                            { // 31 - EquipTypeParam RawDataOffset
                                // RawDataOffset on EquipTypeParam becomes a nullable Int32.
                                UpdateColumn(nameof(EquipTypeParam), nameof(EquipTypeParam.RawDataOffset), DBColumnType.Int32, true, 0);
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 32)) == -1)
                            { // 32 - сделать таблицу SystemMessageStatusCode автоинкрементной
                                // Reads the cached description, and First requires that
                                // description to contain an Id column.
                                var col = SyncInfo.ExistDbTables["SystemMessageStatusCode"].Columns.First(c => c.Name == "Id");
                                if (col.IsIdentity == false)
                                {// изменить таблицу
                                    // A T-SQL rebuild: a new table with Id as IDENTITY(1,1)
                                    // receives every row with IDENTITY_INSERT on, so existing Id
                                    // values are kept and later inserts continue past the highest
                                    // copied value. The old table is then dropped, the new one
                                    // renamed and the clustered primary key added; the cached
                                    // description is refreshed afterwards.
                                    session.ExecuteNonQuery(@"BEGIN TRANSACTION
						SET QUOTED_IDENTIFIER ON
						SET ANSI_NULLS ON
						SET ANSI_PADDING ON
						SET ANSI_WARNINGS ON
						COMMIT
					
						BEGIN TRANSACTION

						CREATE TABLE dbo.Tmp_SystemMessageStatusCode
							(
							Id int NOT NULL IDENTITY (1, 1),
							SystemMessageStatusId int NOT NULL,
							Code smallint NOT NULL,
							ScopeSystemType smallint NULL,
							ScopeChannelType tinyint NULL,
							ScopeChannelNumber tinyint NULL,
							ScopeChannelIsExclude bit NULL
							)  ON [PRIMARY]

						ALTER TABLE dbo.Tmp_SystemMessageStatusCode SET (LOCK_ESCALATION = TABLE)

						SET IDENTITY_INSERT dbo.Tmp_SystemMessageStatusCode ON

						IF EXISTS(SELECT * FROM dbo.SystemMessageStatusCode)
							 EXEC('INSERT INTO dbo.Tmp_SystemMessageStatusCode (Id, SystemMessageStatusId, Code, ScopeSystemType, ScopeChannelType, ScopeChannelNumber, ScopeChannelIsExclude)
								SELECT Id, SystemMessageStatusId, Code, ScopeSystemType, ScopeChannelType, ScopeChannelNumber, ScopeChannelIsExclude FROM dbo.SystemMessageStatusCode WITH (HOLDLOCK TABLOCKX)')
						
						SET IDENTITY_INSERT dbo.Tmp_SystemMessageStatusCode OFF

						DROP TABLE dbo.SystemMessageStatusCode

						EXECUTE sp_rename N'dbo.Tmp_SystemMessageStatusCode', N'SystemMessageStatusCode', 'OBJECT' 

						ALTER TABLE dbo.SystemMessageStatusCode ADD CONSTRAINT
							PK_SystemMessageStatusCode PRIMARY KEY CLUSTERED 
							(
							Id
							) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
						
						COMMIT");

                                    // обновить описание
                                    SyncInfo.ExistDbTables["SystemMessageStatusCode"] = SyncInfo.Provider.GetDBTableFromBase("SystemMessageStatusCode");
                                }
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 35)) == -1)
                            { // 35 - пересоздать индексы в таблицах данных
                                // Selects cached tables named Table_ whose names contain
                                // _Natural_, _Present_ or _Scheme_G; the three kinds get different
                                // index sets below.
                                var entries = SyncInfo.ExistDbTables
                                    .Where(c => c.Key.StartsWith($"Table_")
                                        && (c.Key.Contains($"_Natural_") || c.Key.Contains($"_Present_") || c.Key.Contains($"_Scheme_G"))).ToList();

                                if (entries.Count > 0)
                                { // нужно выполнить!
                                    int timeout = SyncInfo.Provider.CommandTimeOut;
                                    try
                                    {
                                        // nameof gives plain member names, so the index columns
                                        // are TimeStamp, Time, RowVersion, Property, EquipId,
                                        // SourceTime, SourceRowVersion and MeasureSchemeId.
                                        string nameTimeStamp = $"{nameof(ObvaToDataEquipBase.TimeStamp)}";
                                        string nameTime = $"{nameof(ObvaToDataEquipBase.Time)}";
                                        string nameRowVersion = $"{nameof(ObvaToDataEquipBase.RowVersion)}";
                                        string nameProperty = $"{nameof(ObvaToDataEquipBase.Property)}";
                                        string nameEquipId = nameof(ObvaToDataEquipNatural.EquipId);

                                        string nameSourceTime = $"{nameof(ObvaToDataEquipBase.SourceTime)}";
                                        string nameSourceRowVersion = $"{nameof(ObvaToDataEquipBase.SourceRowVersion)}";
                                        string nameMeasureSchemeId = nameof(ObvaToDataMeasureBase.MeasureSchemeId);

                                        SyncInfo.Provider.CommandTimeOut = 0;
                                        // Percent is set to 0 once, while the subtext shows the
                                        // 1-based position, so the third table of twelve appears
                                        // as 3 из 12.
                                        Sync.progressInfo.SetProgressPercent(0);
                                        for (int i = 0; i < entries.Count; i++)
                                        {
                                            Sync.progressInfo.SetProgressSubText($"Обновление индексов таблиц ({i + 1} из {entries.Count}): \"{entries[i].Key}\"");

                                            // перед добавлением индексов, нужно удалить старые
                                            DBIndex[] indexes;
                                            // The kind is tested in the same order here and when
                                            // creating indexes, so a name matching several
                                            // patterns is treated the same way in both places.
                                            if (entries[i].Key.Contains($"_Natural_"))
                                            {
                                                // Every index except the one about to be ensured is
                                                // dropped, compared case-insensitively; the list
                                                // comes from the cached description, so it reflects
                                                // the state recorded in SyncInfo.ExistDbTables.
                                                indexes = entries[i].Value.Indexes
                                                    .Where(c => c.Name.ToLowerInvariant() != $"iTableIndex1".ToLowerInvariant())
                                                    .ToArray();
                                            }
                                            else if (entries[i].Key.Contains($"_Present_"))
                                            {
                                                indexes = entries[i].Value.Indexes
                                                    .Where(c => c.Name.ToLowerInvariant() != $"iTableIndex1".ToLowerInvariant()
                                                        && c.Name.ToLowerInvariant() != $"iTableIndex2".ToLowerInvariant())
                                                    .ToArray();
                                            }
                                            else
                                            {
                                                // Scheme tables name their indexes after the table:
                                                // for a table T they are iT1 and iT2, so both are
                                                // kept here and ensured below.
                                                indexes = entries[i].Value.Indexes
                                                    .Where(c => c.Name.ToLowerInvariant() != $"i{entries[i].Key}1".ToLowerInvariant()
                                                        && c.Name.ToLowerInvariant() != $"i{entries[i].Key}2".ToLowerInvariant())
                                                    .ToArray();
                                            }
                                            if (indexes.Length > 0)
                                            {
                                                foreach (var item in indexes)
                                                {
                                                    DropIndex(entries[i].Key, item.Name);
                                                }
                                            }

                                            if (entries[i].Key.Contains($"_Natural_"))
                                            {
                                                // Natural tables get iTableIndex1 over the
                                                // equipment, time, row version and property columns,
                                                // passing true, while the source index of present
                                                // tables passes false.
                                                UpdateIndex(entries[i].Key, $"iTableIndex1", new string[] { nameEquipId, nameTimeStamp, nameTime, nameRowVersion, nameProperty }, true);
                                            }
                                            else if (entries[i].Key.Contains($"_Present_"))
                                            {
                                                UpdateIndex(entries[i].Key, $"iTableIndex1", new string[] { nameEquipId, nameTimeStamp, nameTime, nameRowVersion, nameProperty }, true);
                                                UpdateIndex(entries[i].Key, $"iTableIndex2", new string[] { nameSourceTime, nameSourceRowVersion }, false);
                                            }
                                            else
                                            {
                                                // Scheme tables lead with MeasureSchemeId instead of
                                                // EquipId and otherwise mirror present tables.
                                                UpdateIndex(entries[i].Key, $"i{entries[i].Key}1", new string[] { nameMeasureSchemeId, nameTimeStamp, nameTime, nameRowVersion, nameProperty }, true);
                                                UpdateIndex(entries[i].Key, $"i{entries[i].Key}2", new string[] { nameSourceTime, nameSourceRowVersion }, false);
                                            }
                                        }
                                    }
                                    finally { SyncInfo.Provider.CommandTimeOut = timeout; }
                                    // Runs after the timeout is restored and is not reached when
                                    // the index work throws.
                                    Sync.progressInfo.SetProgressSubText(string.Empty);
                                }
                            }

                            if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 30, 36)) == -1)
                            { // 36 - переименование свойств в Common.*, переименованы свойства:
                              // PollDataProperties.Common.FileAge -> Common.FileAge; PollDataProperties.Common.AutoClearControl -> Common.AutoClearFiles
                                using (var uow = new UnitOfWork(dl))
                                {
                                    var xpClassInfo0 = xpDict.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemProperty"]);
                                    // Loads SystemProperty rows whose Name contains Common.
                                    // anywhere, which covers both the old
                                    // PollDataProperties.Common.* names and the new Common.* ones.
                                    var results = uow.GetObjects(xpClassInfo0, CriteriaOperator.Parse("Contains([Name], ?)", "Common."), null, 0, false, true)
                                        .Cast<XPBaseObject>().ToList();
                                    if (results.Count > 0)
                                    {
                                        XPBaseObject obj;
                                        // The old name is renamed only when the new name is not
                                        // already present, so an existing Common.AutoClearFiles is
                                        // kept and the old row stays as it is.
                                        if ((obj = results.FirstOrDefault(c => (string)c.GetMemberValue("Name") == "PollDataProperties.Common.AutoClearControl")) != null)
                                        {
                                            if (results.FirstOrDefault(c => (string)c.GetMemberValue("Name") == "Common.AutoClearFiles") == null)
                                            {
                                                obj.SetMemberValue("Name", "Common.AutoClearFiles");
                                            }
                                        }
                                        // FileAge follows the same rule: the old row is renamed
                                        // only if no Common.FileAge row exists yet.
                                        if ((obj = results.FirstOrDefault(c => (string)c.GetMemberValue("Name") == "PollDataProperties.Common.FileAge")) != null)
                                        {
                                            if (results.FirstOrDefault(c => (string)c.GetMemberValue("Name") == "Common.FileAge") == null)
                                            {
                                                obj.SetMemberValue("Name", "Common.FileAge");
                                            }
                                        }
                                        // Commits both renames together; when neither old name is
                                        // found the commit has nothing to write.
                                        uow.CommitChanges();
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// заполнить свойства пользователю или системными настройками
        /// </summary>
        List<XPBaseObject> CreateWebViewDbProperties(Session session, XPClassInfo xpClass, OldWebViewData props)
        {
            // Creates five objects of the given class in the given session, named View.Web.Info,
            // MeasureSchemes, Equips, Reports and Map with .Enabled, each at RowVersion 0. The
            // caller commits them and may set more members, such as UserId, through the returned
            // list.
            var result = new List<XPBaseObject>()
            {
                Capacity = 5
            };
            var obj = (XPBaseObject)xpClass.CreateNewObject(session);
            result.Add(obj);
            obj.SetMemberValue("Name", "View.Web.Info.Enabled");
            // bool.ToString stores the flag as the text True or False, and the same holds for the
            // other four values.
            obj.SetMemberValue("Value", props.info.ToString());
            obj.SetMemberValue("RowVersion", 0);

            obj = (XPBaseObject)xpClass.CreateNewObject(session);
            result.Add(obj);
            obj.SetMemberValue("Name", "View.Web.MeasureSchemes.Enabled");
            obj.SetMemberValue("Value", props.point.ToString());
            obj.SetMemberValue("RowVersion", 0);

            obj = (XPBaseObject)xpClass.CreateNewObject(session);
            result.Add(obj);
            obj.SetMemberValue("Name", "View.Web.Equips.Enabled");
            obj.SetMemberValue("Value", props.device.ToString());
            obj.SetMemberValue("RowVersion", 0);

            obj = (XPBaseObject)xpClass.CreateNewObject(session);
            result.Add(obj);
            obj.SetMemberValue("Name", "View.Web.Reports.Enabled");
            obj.SetMemberValue("Value", props.report.ToString());
            obj.SetMemberValue("RowVersion", 0);

            obj = (XPBaseObject)xpClass.CreateNewObject(session);
            result.Add(obj);
            obj.SetMemberValue("Name", "View.Web.Map.Enabled");
            obj.SetMemberValue("Value", props.map.ToString());
            obj.SetMemberValue("RowVersion", 0);

            return result;
        }

        /// <summary>
        /// Holds the flags read from old Web.Value JSON; every menu flag defaults to true and
        /// useAdminSettings to false, so missing keys keep those defaults.
        /// </summary>
        class OldWebViewData
        {
            internal bool useAdminSettings = false;
            /// <summary>
            /// JObject.Parse throws when the text is not a JSON object. For example,
            /// {"useAdminSettings":true,"menus":{"map":{"show":false}}} yields useAdminSettings
            /// true, map false and the other four flags true.
            /// </summary>
            internal static OldWebViewData Parse(string jsonString)
            {
                OldWebViewData result = new OldWebViewData();

                var data = JObject.Parse(jsonString);
                JToken token;

                // The indexer returns null for a missing key, so only keys that are present
                // overwrite the defaults.
                if ((token = data["useAdminSettings"]) != null)
                {
                    result.useAdminSettings = token.Value<bool>();
                }

                // menus and each menu entry must be JSON objects; any other shape is skipped and
                // its flag keeps the default.
                if (data["menus"] is JObject menus)
                {
                    if (menus["info"] is JObject info)
                    {
                        if ((token = info["show"]) != null)
                        {
                            result.info = token.Value<bool>();
                        }
                    }
                    if (menus["point"] is JObject point)
                    {
                        if ((token = point["show"]) != null)
                        {
                            result.point = token.Value<bool>();
                        }
                    }
                    if (menus["device"] is JObject device)
                    {
                        if ((token = device["show"]) != null)
                        {
                            result.device = token.Value<bool>();
                        }
                    }
                    if (menus["report"] is JObject report)
                    {
                        if ((token = report["show"]) != null)
                        {
                            result.report = token.Value<bool>();
                        }
                    }
                    if (menus["map"] is JObject map)
                    {
                        if ((token = map["show"]) != null)
                        {
                            result.map = token.Value<bool>();
                        }
                    }
                }
                return result;
            }
            internal bool info = true;// по умолчанию отображаются
            internal bool point = true;// по умолчанию отображаются
            internal bool device = true;// по умолчанию отображаются
            internal bool report = true;// по умолчанию отображаются
            internal bool map = true;// по умолчанию отображаются
        }
    }
}
