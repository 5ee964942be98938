/*
 * Schema step for database version 1.15, run only at the AfterRemoveTriggersAndKeys step. For each
 * existing TSRV 043 present table, it adds a single byte-array column Статизм in place of the
 * seven numbered Статизм columns. For each existing VKT 7 present table, it adds НС1 and НС2. A
 * table that gains columns has all its rows deleted and its device type recorded; after both
 * loops, present statistics are deleted once for the recorded device types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_15 : DbUpdateHelper
    {
        public DbUpdateHelper_1_15(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 15))
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            {
                using (var session = new Session(dataLayer))
                {
                    if (step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    {
                        // A set, so a device type recorded by several of its three tables is
                        // passed on only once: if all three TSRV tables lack Статизм, there is
                        // still one TRV_043 entry.
                        var equipTypes = new HashSet<EquipTypeCodeEnum>();

                        //“ТРВ_7_04_3”“ТРВ_7_04_3_1”“ТРВ_7_04_3_ТЕПЛО”Table_TSRV_043_Present_Hour
                        var tables = new[] { "Table_TSRV_043_Present_Hour", "Table_TSRV_043_Present_Day", "Table_TSRV_043_Present_Month" };

                        foreach (var tableName in tables)
                        {
                            if (ExistTable(tableName))
                            {
                                if (!ExistColumn(tableName, "Статизм"))
                                {
                                    // Size 7 is the same count as the numbered Статизм columns
                                    // dropped below.
                                    UpdateColumn(tableName, "Статизм", DBColumnType.ByteArray, true, 7);

                                    equipTypes.Add(EquipTypeCodeEnum.TRV_043);

                                    var classInfo = dataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables[tableName]);

                                    // The delete is issued without a criterion, so no row filter
                                    // applies. It runs only on the pass that adds Статизм, so a
                                    // rerun on an updated table keeps its rows.
                                    session.Delete(classInfo, null);
                                }
                                // These drops run whenever the table exists, even when Статизм was
                                // already present, so every run issues them.
                                for (var idx = 1; idx <= 7; idx++)
                                {
                                    DropColumn(tableName, $"Статизм{idx}");
                                }
                            }
                        }

                        //“ВКТ_7_Threshold_Present_Day
                        //“ВКТ_7_Threshold_Present_Hour
                        //“ВКТ_7_Threshold_Present_Month
                        var tables2 = new[] { "Table_VKT_7_Present_Hour", "Table_VKT_7_Present_Day", "Table_VKT_7_Present_Month" };

                        foreach (var tableName in tables2)
                        {
                            if (ExistTable(tableName))
                            {
                                // A missing НС1 or a missing НС2 triggers the whole block, and
                                // UpdateColumn is then called for both columns, including one that
                                // may already exist.
                                if (!ExistColumn(tableName, "НС1") || !ExistColumn(tableName, "НС2"))
                                {
                                    UpdateColumn(tableName, "НС1", DBColumnType.Int32, true);

                                    UpdateColumn(tableName, "НС2", DBColumnType.Int32, true);

                                    equipTypes.Add(EquipTypeCodeEnum.VKT_7);

                                    var classInfo = dataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables[tableName]);

                                    // As with the TSRV tables, all rows are deleted without a
                                    // criterion, but only on the run that adds the columns.
                                    session.Delete(classInfo, null);
                                }
                            }
                        }

                        // Skipped when no table was changed, so a rerun on an updated schema
                        // deletes no statistics.
                        if (equipTypes.Count > 0)
                        {
                            //Чистим текущие данные по типам приборов
                            DeletePresentStatistic(dataLayer, equipTypes.ToArray());
                        }
                    }
                }
            }
        }
    }
}
