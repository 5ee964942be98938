/*
 * Brings a database whose recorded old version is below 1.17.8 through the 1.17.x schema and data
 * changes. WorkStep opens an XPO data layer and session over SyncInfo.Provider and acts only on
 * the AfterRemoveTriggersAndKeys step. Each block compares SyncInfo.Args.DBVersionOld with one
 * threshold and runs when the old version is lower, so older databases pass through every later
 * block in ascending order. Schema work goes through the base class helpers (ExistTable,
 * FindColumn, UpdateColumn, CreateTable) and row work goes through the session. Tables whose shape
 * changed lose their rows and the related Present statistics.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

using System;
using System.Collections.Generic;
using System.Linq;

using ObvaTo.Data;

namespace ObvaTo.Update
{
    /// <summary>
    /// Модификации БД с версии 1.17 по 1.18.
    /// </summary>
    public class DbUpdateHelper_1_17 : DbUpdateHelper
    {
        /// <summary>
        /// The version handed to the base, 1.17.8, is the same as the last threshold tested in
        /// WorkStep.
        /// </summary>
        public DbUpdateHelper_1_17(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 17, 8))
        { }

        /// <summary>
        /// Example: with DBVersionOld 1.17.4 the blocks for 1.17.5, 1.17.6, 1.17.7 and 1.17.8 run,
        /// in that order, and with 1.17.8 or later none run. For any other step the data layer and
        /// session are only opened and disposed.
        /// </summary>
        public override void WorkStep(SyncOperationStepEnum step)
        {
            var dictionary = new DevExpress.Xpo.Metadata.ReflectionDictionary();
            using (var sessDataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider))
            {
                using (var sess = new DevExpress.Xpo.Session(sessDataLayer))
                {
                    // Every change below happens on this one step.
                    if (step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    {
                        // VspCompareTo returning -1 selects databases older than the threshold;
                        // equal or newer versions skip the block. Equip.Protocol is made an Int16
                        // with the flag false and 0 passed as the default value.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 17, 1)) == -1)
                        {
                            //для версии БД меньше 1.17.1
                            UpdateColumnWithDefValue("Equip", "Protocol", DBColumnType.Int16, false, 0, sessDataLayer, 0);
                        }

                        // These four EquipTypeParam columns get Int32 with the flag true, the same
                        // arguments CustomProperty.DataType is created with in the 1.17.3 block.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 17, 2)) == -1)
                        {
                            //для версии БД меньше 1.17.2
                            UpdateColumn("EquipTypeParam", "DataType", DBColumnType.Int32, true, 0);
                            UpdateColumn("EquipTypeParam", "FunctionNumber", DBColumnType.Int32, true, 0);
                            UpdateColumn("EquipTypeParam", "RawDataType", DBColumnType.Int32, true, 0);
                            UpdateColumn("EquipTypeParam", "RawDataSize", DBColumnType.Int32, true, 0);
                        }

                        // Each of the four tables is built only when absent; an existing table is
                        // left as it is, even if its columns differ. In every table the primary
                        // key is declared on Id before the Id column is added, and Id is the only
                        // column whose last AddColumn argument is true.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 17, 3)) == -1)
                        {
                            //для версии БД меньше 1.17.3
                            if (!this.ExistTable("CustomProperty"))
                            {
                                DBTable table = new DBTable("CustomProperty");
                                this.AddPrimaryKey(table, "Id");
                                this.AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                // Code and Name are the only string columns with size 50; the
                                // other string columns pass 0.
                                this.AddColumn(table, "Code", DBColumnType.String, false, 50, false);
                                this.AddColumn(table, "Name", DBColumnType.String, false, 50, false);
                                this.AddColumn(table, "UseValues", DBColumnType.Boolean, false, 0, false);
                                // DataType starts with the flag true here; the 1.17.7 block later
                                // switches it to false with a default of 0.
                                this.AddColumn(table, "DataType", DBColumnType.Int32, true, 0, false);
                                this.AddColumn(table, "ObjectTypes", DBColumnType.Int32, false, 0, false);
                                this.AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                this.CreateTable(table);
                            }

                            if (!this.ExistTable("CustomPropertyValue"))
                            {
                                DBTable table = new DBTable("CustomPropertyValue");
                                this.AddPrimaryKey(table, "Id");
                                this.AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                // Unlike the other three tables, CustomPropertyValue gets no
                                // RowVersion column.
                                this.AddColumn(table, "CustomPropertyId", DBColumnType.Int32, false, 0, false);
                                this.AddColumn(table, "Name", DBColumnType.String, false, 0, false);
                                this.CreateTable(table);
                            }

                            if (!this.ExistTable("EquipCustomProperty"))
                            {
                                DBTable table = new DBTable("EquipCustomProperty");
                                this.AddPrimaryKey(table, "Id");
                                this.AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                this.AddColumn(table, "EquipId", DBColumnType.Int32, false, 0, false);
                                this.AddColumn(table, "CustomPropertyId", DBColumnType.Int32, false, 0, false);
                                // CustomPropertyValueId has the flag true here and in
                                // MeasureSchemeCustomProperty, unlike the other link columns.
                                this.AddColumn(table, "CustomPropertyValueId", DBColumnType.Int32, true, 0, false);
                                this.AddColumn(table, "Value", DBColumnType.String, false, 0, false);
                                this.AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                this.CreateTable(table);
                            }

                            if (!this.ExistTable("MeasureSchemeCustomProperty"))
                            {
                                DBTable table = new DBTable("MeasureSchemeCustomProperty");
                                this.AddPrimaryKey(table, "Id");
                                this.AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                this.AddColumn(table, "MeasureSchemeId", DBColumnType.Int32, false, 0, false);
                                this.AddColumn(table, "CustomPropertyId", DBColumnType.Int32, false, 0, false);
                                this.AddColumn(table, "CustomPropertyValueId", DBColumnType.Int32, true, 0, false);
                                this.AddColumn(table, "Value", DBColumnType.String, false, 0, false);
                                this.AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                this.CreateTable(table);
                            }
                        }

                        // Each of the three device types maps to three Present tables. Every
                        // existing table gains, as a Double with the flag true, any of the nine
                        // columns it lacks. A table that gained a column has its rows deleted, and
                        // its device type is recorded so that Present statistics are deleted per
                        // type after the loops.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 17, 5)) == -1)
                        {
                            //для версии БД меньше 1.17.5
                            HashSet<EquipTypeCodeEnum> needDeletePresentStatistic = new HashSet<EquipTypeCodeEnum>();

                            var dicTables = new Dictionary<EquipTypeCodeEnum, string[]>();
                            dicTables.Add(EquipTypeCodeEnum.TSRV_010_MT200DS, new string[] {
                                "Table_MT200DS_Present_Hour",
                                "Table_MT200DS_Present_Day",
                                "Table_MT200DS_Present_Month",
                            });
                            dicTables.Add(EquipTypeCodeEnum.TSRV_010, new string[] {
                                "Table_TSRV_010_Present_Hour",
                                "Table_TSRV_010_Present_Day",
                                "Table_TSRV_010_Present_Month",
                            });
                            dicTables.Add(EquipTypeCodeEnum.TSRV_010M, new string[] {
                                "Table_TSRV_010M_Present_Hour",
                                "Table_TSRV_010M_Present_Day",
                                "Table_TSRV_010M_Present_Month",
                            });

                            var newColNames = new string[]
                            {
                                "W3",
                                "ВремяРаботы1",
                                "ВремяРаботы1_Total",
                                "ВремяРаботы2",
                                "ВремяРаботы2_Total",
                                "ВремяАварий1",
                                "ВремяАварий1_Total",
                                "ВремяАварий2",
                                "ВремяАварий2_Total"
                            };

                            foreach (var kvp in dicTables)
                            {
                                foreach (var tableName in kvp.Value)
                                {
                                    if (this.ExistTable(tableName))
                                    {
                                        foreach (var colName in newColNames)
                                        {
                                            // A null from FindColumn marks a missing column.
                                            // Columns already present are left alone, so a rerun
                                            // adds nothing and deletes nothing.
                                            if (this.FindColumn(tableName, colName) == null)
                                            {
                                                this.UpdateColumn(tableName, colName, DBColumnType.Double, true, 0);

                                                needDeletePresentStatistic.Add(kvp.Key);

                                                //после добавления колонки в таблицу - удаляем весь Present для этого типа оборудования
                                                var classInfo = sessDataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables[tableName]);
                                                // The class info is rebuilt from the description in
                                                // SyncInfo.ExistDbTables, and the delete runs once
                                                // for each column added to this table.
                                                sess.Delete(classInfo);
                                            }
                                        }
                                    }
                                }
                            }

                            if (needDeletePresentStatistic.Count > 0)
                            {
                                // Skipped when no column was added, so a database that already has
                                // every column keeps its Present statistics.
                                DeletePresentStatistic(sessDataLayer, needDeletePresentStatistic.ToArray());
                            }
                        }

                        // IsWorkInSummer and IsWorkInWinter are set to true on MeasureScheme with
                        // a null criterion.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 17, 6)) == -1)
                        {
                            //для версии БД меньше 1.17.6
                            var classInfo = sessDataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["MeasureScheme"]);
                            sess.Update(classInfo, "IsWorkInSummer", true, null);
                            sess.Update(classInfo, "IsWorkInWinter", true, null);
                        }

                        // CustomProperty.DataType, created with the flag true in the 1.17.3 block,
                        // is switched to false with 0 as the default value. The remaining column
                        // names come from nameof on User, Equip and MeasureScheme properties, so
                        // renaming one of those properties changes which column these calls
                        // target.
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 17, 7)) == -1)
                        {
                            //для версии БД меньше 1.17.7
                            UpdateColumnWithDefValue("CustomProperty", "DataType", DBColumnType.Int32, false, 0, sessDataLayer, 0);

                            UpdateColumn("User", $"{nameof(User.Note)}", DBColumnType.String, true, 200);

                            UpdateColumn("Equip", $"{nameof(Equip.TimeCreateUtc)}", DBColumnType.DateTime, true, 0);
                            UpdateColumn("Equip", $"{nameof(Equip.TimeLastEditUtc)}", DBColumnType.DateTime, true, 0);
                            UpdateColumn("Equip", $"{nameof(Equip.UserIdLastEdit)}", DBColumnType.Int32, true, 0);

                            UpdateColumn("MeasureScheme", $"{nameof(MeasureScheme.TimeCreateUtc)}", DBColumnType.DateTime, true, 0);
                            UpdateColumn("MeasureScheme", $"{nameof(MeasureScheme.TimeLastEditUtc)}", DBColumnType.DateTime, true, 0);
                            UpdateColumn("MeasureScheme", $"{nameof(MeasureScheme.UserIdLastEdit)}", DBColumnType.Int32, true, 0);
                        }

                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 17, 8)) == -1)
                        {
                            // Unlike the 1.17.5 block, which passes only the changed device types,
                            // this calls DeletePresentStatisticForAllEquips with no type list. It
                            // runs for every database older than 1.17.8.
                            DeletePresentStatisticForAllEquips(sessDataLayer);
                        }
                    }
                }
            }
        }
    }
}
