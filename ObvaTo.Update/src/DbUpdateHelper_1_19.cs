/*
 * Carries a database whose recorded old version is below 1.19.6 through the 1.19.x changes, on the
 * AfterRemoveTriggersAndKeys step only. Each block runs when SyncInfo.Args.DBVersionOld is lower
 * than its threshold, so older databases pass through every later block in ascending order.
 * Several blocks rename or delete rows in SystemProperty and EquipProperty by matching their Name
 * column, and later renames build on earlier ones. The others reshape per-device Present tables
 * with the base class column helpers and empty each reshaped table with the provider command
 * timeout set to 0. They then delete Present statistics for the affected device types.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

using System;
using System.Collections.Generic;
using System.Linq;

using ObvaTo.Data;

namespace ObvaTo.Update
{
    /// <summary>
    /// Модификации БД с версии 1.19 по 1.20.
    /// </summary>
    public class DbUpdateHelper_1_19 : DbUpdateHelper
    {
        /// <summary>
        /// The version handed to the base, 1.19.6, is the same as the last threshold tested in
        /// WorkStep.
        /// </summary>
        public DbUpdateHelper_1_19(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 19, 6))
        { }

        /// <summary>
        /// Example: DBVersionOld 1.19.3 runs the 1.19.4, 1.19.5 and 1.19.6 blocks, and 1.19.6 or
        /// later runs none. Any other step only opens and disposes the data layer and session.
        /// </summary>
        public override void WorkStep(SyncOperationStepEnum step)
        {
            var dictionary = new DevExpress.Xpo.Metadata.ReflectionDictionary();
            using (var sessDataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider))
            {
                using (var sess = new DevExpress.Xpo.Session(sessDataLayer))
                {
                    if (step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    {
                        // The Set table gets a Boolean column named through nameof after
                        // MeasureTaskDataProperty.IsPollAllowed, with the flag false and false
                        // passed as the default value. The table name is a literal, while the
                        // column name follows the property.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 19, 1)) == -1)
                        {
                            //для версии БД меньше 1.19.1
                            UpdateColumnWithDefValue("Set", $"{nameof(MeasureTaskDataProperty.IsPollAllowed)}", DBColumnType.Boolean, false, 0, sessDataLayer, false);
                        }

                        // Each Update sets Name to the new text on the rows whose Name equals the
                        // old text (BinaryOperator with two operands is an equality test), first
                        // in SystemProperty and then in EquipProperty. The class info here comes
                        // from the local dictionary, while the Present-table deletes below use
                        // sessDataLayer.Dictionary.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 19, 2)) == -1)
                        {
                            //для версии БД меньше 1.19.2
                            var classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemProperty"]);
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.ArchiveDepth", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.Depth"));
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.ArchivePeriod", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.Control.Period"));
                            classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["EquipProperty"]);
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.ArchiveDepth", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.Depth"));
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.ArchivePeriod", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.Control.Period"));
                        }

                        // Order matters here. The AutoRequest names move under PollData first.
                        // Next, PollData.ArchivePeriod, which the 1.19.2 block may have just
                        // produced, becomes PollData.Period. Last, rows named
                        // PollData.CurrentPeriod are deleted. Both property tables receive the
                        // same five statements.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 19, 3)) == -1)
                        {
                            //для версии БД меньше 1.19.3
                            var classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemProperty"]);
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.RetryTime", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.AutoRequest.RetryTime"));
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.RetryCount", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.AutoRequest.RetryCount"));
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.AutoDisableControl", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.AutoRequest.AutoDisableControl"));

                            // Traced for a database older than 1.19.2: a row named
                            // PollDataProperties.Control.Period became PollData.ArchivePeriod in
                            // the 1.19.2 block and becomes PollData.Period here. The 1.19.5 block
                            // then renames it back to Control.Period.
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.Period", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.ArchivePeriod"));
                            sess.Delete(classInfo, new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.CurrentPeriod"));

                            classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["EquipProperty"]);
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.RetryTime", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.AutoRequest.RetryTime"));
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.RetryCount", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.AutoRequest.RetryCount"));
                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.AutoDisableControl", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.AutoRequest.AutoDisableControl"));

                            sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.Period", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.ArchivePeriod"));
                            sess.Delete(classInfo, new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.CurrentPeriod"));
                        }

                        // Two passes share one set of device types. The TSRV_026 pass adds missing
                        // columns, and the TSRV_024 pass splits combined columns. Every table
                        // reshaped in either pass is emptied, and DeletePresentStatistic then runs
                        // once for all recorded types.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 19, 4)) == -1)
                        {
                            //для версии БД меньше 1.19.4
                            HashSet<EquipTypeCodeEnum> needDeletePresentStatistic = new HashSet<EquipTypeCodeEnum>();

                            // Each device type maps to its Day, Hour and Month Present tables;
                            // ExistTable skips any that the database lacks.
                            var equipTypesTables = new Dictionary<EquipTypeCodeEnum, string[]>();
                            equipTypesTables.Add(EquipTypeCodeEnum.TSRV_026, new string[] {
                                "Table_TSRV_026_Present_Day",
                                "Table_TSRV_026_Present_Hour",
                                "Table_TSRV_026_Present_Month",
                            });
                            equipTypesTables.Add(EquipTypeCodeEnum.TSRV_026M, new string[] {
                                "Table_TSRV_026M_Present_Day",
                                "Table_TSRV_026M_Present_Hour",
                                "Table_TSRV_026M_Present_Month",
                            });

                            var newColNames = new string[]
                            {
                                "Tнарт",
                                "Tнарг"
                            };

                            foreach (var kvp in equipTypesTables)
                            {
                                foreach (var tableName in kvp.Value)
                                {
                                    if (this.ExistTable(tableName))
                                    {
                                        // Tracked per table, so a table is emptied once however
                                        // many of the two columns were added. A table that already
                                        // has both keeps its rows.
                                        bool needDelete = false;
                                        foreach (var colName in newColNames)
                                        {
                                            if (!this.ExistColumn(tableName, colName))
                                            {
                                                needDelete = true;

                                                // Each missing column is added as a Double with the
                                                // flag true.
                                                this.UpdateColumn(tableName, colName, DBColumnType.Double, true, 0);
                                            }
                                        }

                                        if (needDelete)
                                        {
                                            //добавили колонку - нужно удалить все записи Present
                                            needDeletePresentStatistic.Add(kvp.Key);

                                            //получаем описание таблицы
                                            var xpClassInfo = sessDataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables[tableName]);

                                            //устанавливаем длительный тайм-аут на работу с таблицей
                                            int oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;
                                            // The finally block puts the previous timeout back
                                            // even when Delete throws, so the 0 is not left in
                                            // place for the work that follows on the same
                                            // provider.
                                            try
                                            {
                                                SyncInfo.Provider.CommandTimeOut = 0;
                                                sess.Delete(xpClassInfo);
                                            }
                                            finally
                                            {
                                                SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                                            }
                                        }
                                    }
                                }
                            }

                            // The variable is reused for the second pass.
                            // needDeletePresentStatistic is not reset, so types from both passes
                            // reach the single DeletePresentStatistic call.
                            equipTypesTables = new Dictionary<EquipTypeCodeEnum, string[]>();
                            equipTypesTables.Add(EquipTypeCodeEnum.TSRV_024, new string[] {
                                "Table_TSRV_024_Present_Day",
                                "Table_TSRV_024_Present_Hour",
                                "Table_TSRV_024_Present_Month",
                            });
                            equipTypesTables.Add(EquipTypeCodeEnum.TSRV_024M, new string[] {
                                "Table_TSRV_024M_Present_Day",
                                "Table_TSRV_024M_Present_Hour",
                                "Table_TSRV_024M_Present_Month",
                            });
                            // For this type the table names use Plus where the enum member uses
                            // PlusPlus, so they are written out rather than derived.
                            equipTypesTables.Add(EquipTypeCodeEnum.TSRV_024M_PlusPlus, new string[] {
                                "Table_TSRV_024M_Plus_Present_Day",
                                "Table_TSRV_024M_Plus_Present_Hour",
                                "Table_TSRV_024M_Plus_Present_Month",
                            });

                            foreach (var kvp in equipTypesTables)
                            {
                                foreach (var tableName in kvp.Value)
                                {
                                    if (this.ExistTable(tableName))
                                    {
                                        bool needDelete = false;
                                        // For i from 1 to 3, a combined column СП_Стат{i} is
                                        // replaced by the separate Int32 columns СП{i} and
                                        // Стат{i}. For example, i = 2 adds СП2 and Стат2 and drops
                                        // СП_Стат2. The combined column's presence is the trigger,
                                        // so once it has been dropped a rerun changes nothing.
                                        for (int i = 1; i <= 3; i++)
                                        {
                                            if (this.ExistColumn(tableName, string.Format("СП_Стат{0}", i)))
                                            {
                                                needDelete = true;

                                                this.UpdateColumn(tableName, string.Format("СП{0}", i), DBColumnType.Int32, true, 0);
                                                this.UpdateColumn(tableName, string.Format("Стат{0}", i), DBColumnType.Int32, true, 0);
                                                this.DropColumn(tableName, string.Format("СП_Стат{0}", i));
                                            }
                                        }

                                        if (needDelete)
                                        {
                                            //добавили колонку - нужно удалить все записи Present
                                            needDeletePresentStatistic.Add(kvp.Key);

                                            //получаем описание таблицы
                                            var xpClassInfo = sessDataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables[tableName]);

                                            //устанавливаем длительный тайм-аут на работу с таблицей
                                            int oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;
                                            try
                                            {
                                                SyncInfo.Provider.CommandTimeOut = 0;
                                                sess.Delete(xpClassInfo);
                                            }
                                            finally
                                            {
                                                SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                                            }
                                        }
                                    }
                                }
                            }

                            if (needDeletePresentStatistic.Count > 0)
                            {
                                // Runs once for the types from both passes and is skipped when
                                // neither pass changed a table.
                                DeletePresentStatistic(sessDataLayer, needDeletePresentStatistic.ToArray());
                            }
                        }

                        // Both property tables have the PollData names moved under Control, the
                        // reverse of the direction the 1.19.3 block used. Traced for a pre-1.19.3
                        // row: PollDataProperties.AutoRequest.RetryTime became PollData.RetryTime
                        // in that block and becomes Control.RetryTime here.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 19, 5)) == -1)
                        {
                            //для версии БД меньше 1.19.5
                            XPClassInfo classInfoForControlStatisticTable;
                            // The loop body applies the same four renames to SystemProperty and
                            // then to EquipProperty.
                            foreach (var classInfo in new XPClassInfo[] { dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemProperty"]),
                                classInfoForControlStatisticTable = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["EquipProperty"]) })
                            {
                                sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.Control.Period", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.Period"));
                                sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.Control.RetryTime", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.RetryTime"));
                                sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.Control.RetryCount", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.RetryCount"));
                                sess.Update(classInfo, nameof(MeasureTaskDataProperty.Name), "PollDataProperties.Control.AutoDisableControl", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataProperties.PollData.AutoDisableControl"));
                            }

                            // Only EquipProperty gets these two renames: AutoRequest.Count becomes
                            // RetryCount and AutoRequest.LastTime becomes RetryLastTime under
                            // PollDataControlStatistic.
                            sess.Update(classInfoForControlStatisticTable, nameof(MeasureTaskDataProperty.Name), "PollDataControlStatistic.RetryCount", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataControlStatistic.AutoRequest.Count"));
                            sess.Update(classInfoForControlStatisticTable, nameof(MeasureTaskDataProperty.Name), "PollDataControlStatistic.RetryLastTime", new BinaryOperator(nameof(MeasureTaskDataProperty.Name), "PollDataControlStatistic.AutoRequest.LastTime"));
                        }

                        // Only the TSRV_025_025M and TSRV_042 tables are reshaped, each type by
                        // its own rule chosen from the key. A table whose old combined column
                        // exists is split, emptied and recorded for DeletePresentStatistic, as in
                        // the 1.19.4 block.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 19, 6)) == -1)
                        {
                            //для версии БД меньше 1.19.6
                            HashSet<EquipTypeCodeEnum> needDeletePresentStatistic = new HashSet<EquipTypeCodeEnum>();
                            var equipTypesTables = new Dictionary<EquipTypeCodeEnum, string[]>();

                            equipTypesTables = new Dictionary<EquipTypeCodeEnum, string[]>();
                            equipTypesTables.Add(EquipTypeCodeEnum.TSRV_025_025M, new string[] {
                                "Table_TSRV_025_Present_Day",
                                "Table_TSRV_025_Present_Hour",
                                "Table_TSRV_025_Present_Month",
                            });
                            equipTypesTables.Add(EquipTypeCodeEnum.TSRV_042, new string[] {
                                "Table_TSRV_042_Present_Day",
                                "Table_TSRV_042_Present_Hour",
                                "Table_TSRV_042_Present_Month",
                            });

                            foreach (var kvp in equipTypesTables)
                            {
                                foreach (var tableName in kvp.Value)
                                {
                                    if (this.ExistTable(tableName))
                                    {
                                        bool needDelete = false;
                                        // For TSRV_025_025M the single column СтатусТС is replaced
                                        // by the three Int32 columns СП, КС and Стат. A table
                                        // without СтатусТС is left untouched.
                                        if (kvp.Key == EquipTypeCodeEnum.TSRV_025_025M)
                                        {
                                            if (this.ExistColumn(tableName, "СтатусТС"))
                                            {
                                                needDelete = true;

                                                this.UpdateColumn(tableName, "СП", DBColumnType.Int32, true, 0);
                                                this.UpdateColumn(tableName, "КС", DBColumnType.Int32, true, 0);
                                                this.UpdateColumn(tableName, "Стат", DBColumnType.Int32, true, 0);
                                                this.DropColumn(tableName, "СтатусТС");
                                            }
                                        }
                                        else if (kvp.Key == EquipTypeCodeEnum.TSRV_042)
                                        {
                                            // For TSRV_042, i runs from 1 to 2 over СП_КС_ТС{i}. i
                                            // = 1 adds СПзима_ТС1 and СПлето_ТС1, while i = 2 adds
                                            // only СП_ТС2; both add КС_ТС{i} and then drop the
                                            // combined column. A table holding only СП_КС_ТС2 gets
                                            // СП_ТС2 and КС_ТС2 and no winter or summer pair.
                                            for (int i = 1; i <= 2; i++)
                                            {
                                                if (this.ExistColumn(tableName, string.Format("СП_КС_ТС{0}", i)))
                                                {
                                                    needDelete = true;

                                                    if (i == 1)
                                                    {
                                                        this.UpdateColumn(tableName, string.Format("СПзима_ТС{0}", i), DBColumnType.Int32, true, 0);
                                                        this.UpdateColumn(tableName, string.Format("СПлето_ТС{0}", i), DBColumnType.Int32, true, 0);
                                                    }
                                                    else
                                                    {
                                                        this.UpdateColumn(tableName, string.Format("СП_ТС{0}", i), DBColumnType.Int32, true, 0);
                                                    }
                                                    this.UpdateColumn(tableName, string.Format("КС_ТС{0}", i), DBColumnType.Int32, true, 0);
                                                    this.DropColumn(tableName, string.Format("СП_КС_ТС{0}", i));
                                                }
                                            }
                                        }

                                        // Reached only when a combined column was found and
                                        // dropped for this table, so tables that were already
                                        // split keep their rows.
                                        if (needDelete)
                                        {
                                            //добавили колонку - нужно удалить все записи Present
                                            needDeletePresentStatistic.Add(kvp.Key);

                                            //получаем описание таблицы
                                            var xpClassInfo = sessDataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables[tableName]);

                                            //устанавливаем длительный тайм-аут на работу с таблицей
                                            int oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;
                                            try
                                            {
                                                SyncInfo.Provider.CommandTimeOut = 0;
                                                sess.Delete(xpClassInfo);
                                            }
                                            finally
                                            {
                                                SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                                            }
                                        }
                                    }
                                }
                            }

                            // With no types recorded, this block deletes no Present statistics.
                            if (needDeletePresentStatistic.Count > 0)
                            {
                                DeletePresentStatistic(sessDataLayer, needDeletePresentStatistic.ToArray());
                            }
                        }
                    }
                }
            }
        }
    }
}
