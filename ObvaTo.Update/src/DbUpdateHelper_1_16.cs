/*
 * Carries a database up to schema version 1.16.6 through a series of sub-version blocks that run
 * in the AfterRemoveTriggersAndKeys phase. Each block compares SyncInfo.Args.DBVersionOld with its
 * own sub-version through VspCommonHelper.VspCompareTo and runs only when the old version is
 * lower, so blocks run in ascending order and a database already past a block skips it. The blocks
 * create list and per-user link tables, ensure string columns, rebuild the TSRV 043 Статизм column
 * at size 10 and clear the affected current data, and finally rebuild the indexes of archive
 * tables. The last block lifts the provider command timeout for its work and reports progress for
 * each table through Sync.progressInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using Newtonsoft.Json;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    /// <summary>
    /// Upgrade step whose target version is 1.16.6; each block runs only when the database is older
    /// than that block's sub-version, so a database at 1.16.3 only gets the 1.16.4 to 1.16.6
    /// changes.
    /// </summary>
    public class DbUpdateHelper_1_16 : DbUpdateHelper
    {
        /// <summary>
        /// The three-part version equals 1.16.6, the highest sub-version that WorkStep tests.
        /// </summary>
        public DbUpdateHelper_1_16(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 16, 6))
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            // Class info for the TSRV tables is built later through dataLayer.Dictionary on this
            // data layer.
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            {
                using (var session = new Session(dataLayer))
                {
                    if (step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    {
                        // A result of -1 means the old version is lower than the one given.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 16)) == -1)
                        {
                            // The ExistTable guard still applies inside the version check, so a
                            // database that reports an older version but already has the table
                            // keeps it as it is.
                            if (!ExistTable("UserEquipList"))
                            {
                                var tableId = new DBTable("UserEquipList");
                                AddPrimaryKey(tableId, "Id");

                                AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(tableId, "UserId", DBColumnType.Int32);
                                // UserEquipList links a UserId to an EquipListId, in the same
                                // shape as UserEquip from the 1.14 step.
                                AddColumn(tableId, "EquipListId", DBColumnType.Int32);

                                AddColumn(tableId, "RowVersion", DBColumnType.Int32);

                                CreateTable(tableId);
                            }
                        }

                        // A database at 1.15 passes this check and every later one, so a single
                        // run gives it every block from here down.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 16, 1)) == -1)
                        {
                            if (!ExistTable("MeasureSchemeList"))
                            {
                                var tableId = new DBTable("MeasureSchemeList");
                                AddPrimaryKey(tableId, "Id");

                                AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(tableId, "Name", DBColumnType.String, false, 80);

                                AddColumn(tableId, "RowVersion", DBColumnType.Int32);

                                CreateTable(tableId);
                            }

                            // Each MeasureSchemeListItem row pairs a MeasureSchemeListId with a
                            // MeasureSchemeId.
                            if (!ExistTable("MeasureSchemeListItem"))
                            {
                                var tableId = new DBTable("MeasureSchemeListItem");
                                AddPrimaryKey(tableId, "Id");

                                AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(tableId, "MeasureSchemeListId", DBColumnType.Int32);
                                AddColumn(tableId, "MeasureSchemeId", DBColumnType.Int32);

                                // Unlike the other new tables, this one has no RowVersion column.
                                CreateTable(tableId);
                            }

                            // UserMeasureScheme and UserMeasureSchemeList give per-user links to
                            // single schemes and to scheme lists, and each has its own RowVersion.
                            if (!ExistTable("UserMeasureScheme"))
                            {
                                var tableId = new DBTable("UserMeasureScheme");
                                AddPrimaryKey(tableId, "Id");

                                AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(tableId, "UserId", DBColumnType.Int32);
                                AddColumn(tableId, "MeasureSchemeId", DBColumnType.Int32);

                                AddColumn(tableId, "RowVersion", DBColumnType.Int32);

                                CreateTable(tableId);
                            }

                            if (!ExistTable("UserMeasureSchemeList"))
                            {
                                var tableId = new DBTable("UserMeasureSchemeList");
                                AddPrimaryKey(tableId, "Id");

                                AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(tableId, "UserId", DBColumnType.Int32);
                                AddColumn(tableId, "MeasureSchemeListId", DBColumnType.Int32);

                                AddColumn(tableId, "RowVersion", DBColumnType.Int32);

                                CreateTable(tableId);
                            }
                        }

                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 16, 2)) == -1)
                        {
                            // No size is given for Events, unlike the Note columns in the next
                            // block.
                            UpdateColumn("Report", "Events", DBColumnType.String, true);
                        }

                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 16, 3)) == -1)
                        {
                            // Note is ensured at size 200 on three tables in the same block, so
                            // all three change together for any database older than 1.16.3.
                            UpdateColumn("Equip", "Note", DBColumnType.String, true, 200);

                            UpdateColumn("MeasureScheme", "Note", DBColumnType.String, true, 200);

                            UpdateColumn("Node", "Note", DBColumnType.String, true, 200);
                        }

                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 16, 4)) == -1)
                        {
                            // A set is used, so when several TSRV tables change, TRV_043 is still
                            // added only once before DeletePresentStatistic runs.
                            var equipTypes = new HashSet<EquipTypeCodeEnum>();

                            //“ТРВ_7_04_3”“ТРВ_7_04_3_1”“ТРВ_7_04_3_ТЕПЛО”Table_TSRV_043_Present_Hour
                            var tables = new[] { "Table_TSRV_043_Present_Hour", "Table_TSRV_043_Present_Day", "Table_TSRV_043_Present_Month" };

                            foreach (var tableName in tables)
                            {
                                if (ExistTable(tableName))
                                {
                                    // FindColumn can return null, and the next check handles that
                                    // case before it reads Size.
                                    var column = FindColumn(tableName, "Статизм");

                                    // Rebuilt when missing or sized differently from 10, for
                                    // example the size 7 column made by the 1.15 step.
                                    if (column is null || column.Size != 10)
                                    {
                                        // The same call serves both cases: it adds Статизм when
                                        // the column is missing and is also issued when the column
                                        // exists at another size.
                                        UpdateColumn(tableName, "Статизм", DBColumnType.ByteArray, true, 10);

                                        equipTypes.Add(EquipTypeCodeEnum.TRV_043);

                                        // The class info comes from the table entry in
                                        // SyncInfo.ExistDbTables, so the delete needs no mapped
                                        // persistent class.
                                        var classInfo = dataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables[tableName]);

                                        // Existing rows are deleted, because they were written for
                                        // the old size.
                                        session.Delete(classInfo, null);
                                    }
                                }
                            }

                            // Skipped when every existing TSRV table already had Статизм at size
                            // 10, or when none of the tables exists.
                            if (equipTypes.Count > 0)
                            {
                                //Чистим текущие данные по типам приборов
                                DeletePresentStatistic(dataLayer, equipTypes.ToArray());
                            }
                        }

                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 16, 5)) == -1)
                        {
                            // MeasureScheme gets an Events column in the same way that Report did
                            // in the 1.16.2 block.
                            UpdateColumn("MeasureScheme", "Events", DBColumnType.String, true);
                        }

                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 16, 6)) == -1)
                        {
                            // Covers every archive table named Table_…_Natural_… or
                            // Table_…_Present_…, of any device type.
                            var tables = SyncInfo.ExistDbTables
                                .Where(c => c.Key.StartsWith("Table_") && (c.Key.Contains("_Natural_") || c.Key.Contains("_Present_")))
                                .ToList();

                            // With no matching tables, neither the provider timeout nor the
                            // progress display is touched.
                            if (tables.Count > 0)
                            {
                                // Every such table gets the same index on EquipId, TimeStamp and
                                // Time.
                                var keyFieldsInterval = new[] { "EquipId", "TimeStamp", "Time" };

                                var indexName = string.Empty;

                                // The index is built as non-unique, so existing duplicate rows do
                                // not block it.
                                var ignoreUnique = true;

                                // The timeout is saved before the try, so the finally block always
                                // has a value to restore.
                                var oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;

                                try
                                {
                                    // Zero removes the command timeout, since rebuilding indexes
                                    // on large tables can run long; the old value is restored in
                                    // finally even on failure.
                                    SyncInfo.Provider.CommandTimeOut = 0;

                                    var npp = 0;

                                    // Progress starts at 0 before the first table is handled.
                                    Sync.progressInfo.SetProgressPercent(0);

                                    for (var idx = 0; idx < tables.Count; idx++)
                                    {
                                        // The subtext names the table being worked on, so a long
                                        // rebuild shows where it is.
                                        Sync.progressInfo.SetProgressSubText(string.Format(@"Обновление индексов таблицы: ""{0}""", tables[idx].Key));

                                        // For example, a table Table_X gets index iTable_X1.
                                        indexName = $"i{tables[idx].Key}1";

                                        // Every index except the target one is dropped, compared
                                        // case-insensitively; the target index is updated in
                                        // place, not dropped.
                                        var indexes = tables[idx].Value.Indexes.Where(c => c.Name.ToLowerInvariant() != indexName.ToLowerInvariant()).ToArray();

                                        // With no other indexes on the table, nothing is dropped
                                        // and only the target index is updated.
                                        if (indexes.Length > 0)
                                        {
                                            foreach (var index in indexes)
                                            {
                                                // Each drop uses the name as stored in the Indexes
                                                // list, not the lower-case form used for the
                                                // comparison.
                                                DropIndex(tables[idx].Key, index.Name);
                                            }
                                        }

                                        // Called for every table, whether or not an index with
                                        // this name already exists.
                                        UpdateIndex(tables[idx].Key, indexName, keyFieldsInterval, ignoreUnique);

                                        // Integer percent after each table; with 3 tables this
                                        // gives 33, 66, 100.
                                        npp = (idx + 1) * 100 / tables.Count;

                                        // The percent is set only when it changes; with 300
                                        // tables, 1*100/300 and 2*100/300 both give 0, so the
                                        // first two tables leave it as it is.
                                        if (Sync.progressInfo.Percent != npp)
                                        {
                                            Sync.progressInfo.SetProgressPercent(npp);
                                        }
                                    }
                                }
                                finally
                                {
                                    // The restore runs even if a drop or an index update throws.
                                    SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                                }

                                // The subtext and percent are reset so later steps start with a
                                // clean progress display.
                                Sync.progressInfo.SetProgressSubText(string.Empty);

                                // Reset only after the loop and the timeout restore complete
                                // without an exception.
                                Sync.progressInfo.SetProgressPercent(0);
                            }
                        }
                    }
                }
            }
        }
    }
}
