/*
 * Applies the 1.40 series database changes during the AfterRemoveTriggersAndKeys step. For any
 * other step it does nothing. Each region compares the stored old database version with its own
 * version and runs only when the old version is lower. So a database at 1.40.10 skips the 1.40.3
 * to 1.40.10 regions and then runs 1.40.12, 1.40.16 and 1.40.21 in that order. The regions remove
 * data and statistics for two equipment type codes, add columns and a file-name template table,
 * move report task template strings into that table, and add gas volume columns to per-scheme
 * tables. One ReflectionDictionary feeds the data layer, the session and every class info built
 * from the existing tables.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using static ObvaTo.Data.VspDataHelper;

namespace ObvaTo.Update {
    /// <summary>
    /// Представляет вспомогательный класс для обновления базы данных (версия 1.40)
    /// </summary>
    public class DbUpdateHelper_1_40 : DbUpdateHelper {        
        /// <summary>
        /// Инициализирует экземпляр класса
        /// </summary>
        /// <param name="syncBase"><see cref="SyncBase"/></param>
        /// <param name="syncInfo">Данные, необходимые для синхронизации</param>
        public DbUpdateHelper_1_40(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo, new Version(1, 40, 24)) { }

        /// <summary>
        /// Выполнить шаг обновления
        /// </summary>
        /// <param name="step">Тип операции обновления</param>
        public override void WorkStep(SyncOperationStepEnum step) {
            // The dictionary starts empty. The 1.40.16 and 1.40.21 regions build class infos with
            // it from SyncInfo.ExistDbTables, and the data layer, session and unit of work read
            // objects through it.
            XPDictionary dictionary = new ReflectionDictionary();
            using (VspSimpleDataLayer dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider)) { 
                using (Session session = new Session(dataLayer)) {
                    // The data layer and session are opened before this check, so for every other
                    // step the using blocks create and dispose them without doing any work.
                    if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys) return;
                    #region 1.40.3
                    // A negative VspCompareTo result means the old database version is below
                    // 1.40.3. Each later region uses the same test with its own version.
                    if (SyncInfo.Args.DBVersionOld.VspCompareTo(new Version(1, 40, 3)) < 0) {
                        // Data for these two codes is removed through the provider, and their
                        // statistics through the open data layer.
                        EquipTypeCodeEnum[] codes = new EquipTypeCodeEnum[] {
                                    EquipTypeCodeEnum.WEIListIteration3,        // ИРИС-КЛС ТВ
                                    EquipTypeCodeEnum.IrisGallezaWifi            // ИРИС-Galleza wifi
                        };

                        // Удаление данных
                        DeletePresentData(SyncInfo.Provider, codes);

                        // Удаление статистики
                        DeletePresentStatistic(dataLayer, codes);
                    }
                    #endregion

                    #region 1.40.4
                    if (SyncInfo.Args.DBVersionOld.VspCompareTo(new Version(1, 40, 4)) < 0) {
                        UpdateColumn("Equip", "Retry", DBColumnType.Int32, true);
                    }
                    #endregion

                    #region 1.40.5
                    if (SyncInfo.Args.DBVersionOld.VspCompareTo(new Version(1, 40, 5)) < 0) {
                        UpdateColumn("UserNotification", "UserId", DBColumnType.Int32, true);
                        UpdateColumn("UserNotification", "UserGroupId", DBColumnType.Int32, true);
                    }
                    #endregion

                    #region 1.40.10
                    if (SyncInfo.Args.DBVersionOld.VspCompareTo(new Version(1, 40, 10)) < 0) {
                        // Создание таблицы ReportFileNameTemplate (Данная таблица будет мигрирована из старых полей на форме Отчеты.Задания.Почта)
                        if (!ExistTable("ReportFileNameTemplate")) {
                            // ExistTable guards creation, so a rerun skips a table that already
                            // exists. Id is registered as the primary key before its column is
                            // added.
                            DBTable table = new DBTable("ReportFileNameTemplate");
                            AddPrimaryKey(table, "Id");
                            AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(table, "Code", DBColumnType.Int32, true);
                            AddColumn(table, "Name", DBColumnType.String, false, 255);
                            AddColumn(table, "ReportObjectType", DBColumnType.Int32);
                            AddColumn(table, "Template", DBColumnType.String, false, 255);
                            CreateTable(table);
                        }
                    }
                    #endregion

                    #region 1.40.12
                    if (SyncInfo.Args.DBVersionOld.VspCompareTo(new Version(1, 40, 12)) < 0) {
                        // Passes 1 as the default value argument, so ReportFileNameTemplate rows
                        // created by the 1.40.10 region get a ReportType.
                        UpdateColumnWithDefValue("ReportFileNameTemplate", "ReportType", DBColumnType.Int32, false, 0, dataLayer, 1);
                    }
                    #endregion

                    #region 1.40.16
                    if (SyncInfo.Args.DBVersionOld.VspCompareTo(new Version(1, 40, 16)) < 0) {
                        // Добавить RowVersion в таблицу ReportFileNameTemplate
                        CreateRowVersionIfNeed("ReportFileNameTemplate", dataLayer);

                        // The migration runs when either target column is missing. Once both
                        // exist, the same transaction has already dropped the old template
                        // columns, so later runs skip the block.
                        if (!ExistColumn("ReportTask", "NameTemplateIdEqParSheet") ||
                            !ExistColumn("ReportTask", "NameTemplateIdMsParSheet")) {
                            // The new columns, the object migration and the column drops share one
                            // transaction. Any exception rolls it back and is rethrown to the
                            // caller.
                            BeginTransaction();
                            try {
                                UpdateColumn("ReportTask", "NameTemplateIdEqParSheet", DBColumnType.Int32, true);
                                UpdateColumn("ReportTask", "NameTemplateIdMsParSheet", DBColumnType.Int32, true);

                                // Выполняем миграцию данных
                                XPClassInfo xpClassReportTask = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["ReportTask"]);
                                // Class infos come from the table descriptions in
                                // SyncInfo.ExistDbTables, so ReportTask still exposes the old
                                // MailingFileNameTemplate columns that are read below.
                                XPClassInfo xpClassReportFileNameTemplate = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["ReportFileNameTemplate"]);

                                // Both names pass through ComposeSafeColumnName before comparison,
                                // so a member whose name differs only in the provider's formatting
                                // is still found. FirstOrDefault yields null when nothing matches.
                                XPMemberInfo memberInfoMailingFileNameTemplateEquip = xpClassReportTask.Members.FirstOrDefault(it =>
                                    SyncInfo.Provider.ComposeSafeColumnName(it.Name) == SyncInfo.Provider.ComposeSafeColumnName("MailingFileNameTemplateEquip")
                                );
                                XPMemberInfo memberInfoMailingFileNameTemplateMeasureScheme = xpClassReportTask.Members.FirstOrDefault(it =>
                                    SyncInfo.Provider.ComposeSafeColumnName(it.Name) == SyncInfo.Provider.ComposeSafeColumnName("MailingFileNameTemplateMeasureScheme")
                                );

                                using (UnitOfWork uow = new UnitOfWork(dataLayer)) {
                                    // Null criteria and sorting, 0 as the top count and both flags
                                    // set to true load every row of each table, including
                                    // deleted-marked ones, freshly from the database.
                                    ICollection reportTasks = uow.GetObjects(xpClassReportTask, null, null, 0, true, true);
                                    ICollection reportFileNameTemplates = uow.GetObjects(xpClassReportFileNameTemplate, null, null, 0, true, true);

                                    // Existing Equip mailing templates are grouped by their
                                    // Template text and the first row of each group is kept.
                                    // Grouping stops duplicate texts from breaking ToDictionary
                                    // and lets tasks reuse rows instead of creating copies.
                                    Dictionary<string, XPBaseObject> dictionaryEquipTemplates =
                                        (from row in reportFileNameTemplates.Cast<XPBaseObject>()
                                         where (ReportObjectTypeEnum)row.GetMemberValue("ReportObjectType") == ReportObjectTypeEnum.Equip &&
                                           (ReportTypeEnum)row.GetMemberValue("ReportType") == ReportTypeEnum.Mailing
                                         group row by (string)row.GetMemberValue("Template") into @group
                                         select @group).ToDictionary(
                                            group => group.Key,
                                            group => group.First());

                                    // This cache holds MeasureScheme mailing templates separately,
                                    // so a text used for both object kinds gets one row per kind.
                                    Dictionary<string, XPBaseObject> dictionaryMSTemplates =
                                        (from row in reportFileNameTemplates.Cast<XPBaseObject>()
                                         where (ReportObjectTypeEnum)row.GetMemberValue("ReportObjectType") == ReportObjectTypeEnum.MeasureScheme &&
                                           (ReportTypeEnum)row.GetMemberValue("ReportType") == ReportTypeEnum.Mailing
                                         group row by (string)row.GetMemberValue("Template") into @group
                                         select @group).ToDictionary(
                                            group => group.Key,
                                            group => group.First());

                                    // For each task, a non-null old string is looked up in its
                                    // cache. On a miss, a template row is created whose Name and
                                    // Template both hold the string, and the row is cached for
                                    // later tasks. Example: Equip strings A, A and B with an
                                    // existing A row yield one new row, for B, and all three tasks
                                    // refer to a row.
                                    foreach (XPBaseObject reportTask in reportTasks) {
                                        string eqTemplate = VspDataHelper.GetValue(reportTask, memberInfoMailingFileNameTemplateEquip) as string;
                                        if (eqTemplate != null) {
                                            XPBaseObject xpBaseObjEq;
                                            if (!dictionaryEquipTemplates.TryGetValue(eqTemplate, out xpBaseObjEq)) {
                                                xpBaseObjEq = (XPBaseObject)xpClassReportFileNameTemplate.CreateNewObject(uow);
                                                xpBaseObjEq.SetMemberValue("Name", eqTemplate);
                                                xpBaseObjEq.SetMemberValue("ReportObjectType", (int)ReportObjectTypeEnum.Equip);
                                                xpBaseObjEq.SetMemberValue("ReportType", (int)ReportTypeEnum.Mailing);
                                                xpBaseObjEq.SetMemberValue("Template", eqTemplate);
                                                xpBaseObjEq.SetMemberValue("RowVersion", 0);
                                                dictionaryEquipTemplates[eqTemplate] = xpBaseObjEq;
                                            }
                                            reportTask.SetMemberValue("NameTemplateIdEqParSheet", xpBaseObjEq);
                                        }

                                        string msTemplate = VspDataHelper.GetValue(reportTask, memberInfoMailingFileNameTemplateMeasureScheme) as string;
                                        if (msTemplate != null) {
                                            XPBaseObject xpBaseObjMs;
                                            if (!dictionaryMSTemplates.TryGetValue(msTemplate, out xpBaseObjMs)) {
                                                xpBaseObjMs = (XPBaseObject)xpClassReportFileNameTemplate.CreateNewObject(uow);
                                                xpBaseObjMs.SetMemberValue("Name", msTemplate);
                                                xpBaseObjMs.SetMemberValue("ReportObjectType", (int)ReportObjectTypeEnum.MeasureScheme);
                                                xpBaseObjMs.SetMemberValue("ReportType", (int)ReportTypeEnum.Mailing);
                                                xpBaseObjMs.SetMemberValue("Template", msTemplate);
                                                xpBaseObjMs.SetMemberValue("RowVersion", 0);
                                                dictionaryMSTemplates[msTemplate] = xpBaseObjMs;
                                            }
                                            reportTask.SetMemberValue("NameTemplateIdMsParSheet", xpBaseObjMs);
                                        }
                                    }

                                    // Templates and task references are saved in one commit before
                                    // the old columns are dropped, so their text is copied before
                                    // the columns disappear. CommitTransaction runs only after
                                    // both drops succeed.
                                    uow.CommitChanges();
                                }

                                DropColumn("ReportTask", "MailingFileNameTemplateEquip");
                                DropColumn("ReportTask", "MailingFileNameTemplateMeasureScheme");

                                CommitTransaction();
                            }
                            catch {
                                RollbackTransaction();
                                throw;
                            }
                        }
                    }
                    #endregion

                    #region 1.40.21
                    if (SyncInfo.Args.DBVersionOld.VspCompareTo(new Version(1, 40, 21)) < 0) {
                        // These suffixes select each scheme's hourly, daily and monthly tables.
                        string[] durations = new string[] { "Hour", "Day", "Month" };

                        string[] columnNamesGas = new string[] {
                            "VolumeWorkDirect", "VolumeWorkReverse", "VolumeStandartDirect", "VolumeStandartReverse"
                        };

                        string[] columnNamesGasCalc = new string[] {
                            "VolumeWorkDirectGas", "VolumeWorkReverseGas", "VolumeStandartDirectGas", "VolumeStandartReverseGas"
                        };

                        XPClassInfo scheme = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["Scheme"]);
                        XPClassInfo schemeChannel = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SchemeChannel"]);

                        // Only schemes whose SystemType has the bit value 16 set are loaded. Only
                        // channels with ChannelType 4 are loaded, grouped by SchemeId so each
                        // scheme finds its own channels in one lookup.
                        CriteriaOperator criteriaScheme = CriteriaOperator.Parse("[SystemType] & 16 = 16");
                        XPBaseObject[] xpBaseObjectScheme = session
                           .GetObjects(scheme, criteriaScheme, null, 0, true, true)
                           .Cast<XPBaseObject>()
                           .ToArray();

                        CriteriaOperator criteriaSchemeChannel = CriteriaOperator.Parse("[ChannelType] = 4");
                        IDictionary<int, XPBaseObject[]> dictionaryChannelBySchemeId = session
                            .GetObjects(schemeChannel, criteriaSchemeChannel, null, 0, true, true)
                            .Cast<XPBaseObject>().GroupBy(it => (int)it.GetMemberValue("SchemeId"))
                            .ToDictionary(it => it.Key, it => it.ToArray());

                        foreach (XPBaseObject xpBaseObject in xpBaseObjectScheme) {
                            // The scheme Guid must be in the hyphenated "D" form or ParseExact
                            // throws. It is rewritten as 32 hex digits without hyphens to build
                            // names such as Table_Scheme_G{digits}_Day.
                            string guidTableChannelPrefix = Guid
                                .ParseExact((string)xpBaseObject.GetMemberValue("Guid"), "D")
                                .ToString("N");
                            foreach (string duration in durations) {
                                string tableName = $"Table_Scheme_G{guidTableChannelPrefix}_{duration}";
                                // Missing tables are skipped. For an existing table, the four
                                // calculated columns and their _Total twins are updated, eight
                                // columns in all.
                                if (ExistTable(tableName)) {
                                    foreach (string columnPrefix in columnNamesGasCalc) {
                                        string columnName = $"{columnPrefix}";
                                        UpdateColumn(tableName, columnName, DBColumnType.Double, true);
                                        columnName = $"{columnName}_Total";
                                        UpdateColumn(tableName, columnName, DBColumnType.Double, true);
                                    }

                                    // A scheme without matching channels gets only those eight
                                    // columns. Each channel adds eight more named from its Number:
                                    // for example, channel 3 gives GS#3_VolumeWorkDirect and
                                    // GS#3_VolumeWorkDirect_Total.
                                    if (dictionaryChannelBySchemeId.TryGetValue((int)xpBaseObject.GetMemberValue("Id"), out XPBaseObject[] objects)) {
                                        foreach (XPBaseObject channel in objects) {
                                            int channelNumber = (int)channel.GetMemberValue("Number");

                                            foreach (string columnPrefix in columnNamesGas) {
                                                string columnName = $"GS#{channelNumber}_{columnPrefix}";
                                                UpdateColumn(tableName, columnName, DBColumnType.Double, true);
                                                columnName = $"{columnName}_Total";
                                                UpdateColumn(tableName, columnName, DBColumnType.Double, true);
                                            }
                                        }
                                    }
                                    
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
        }
    }
}
