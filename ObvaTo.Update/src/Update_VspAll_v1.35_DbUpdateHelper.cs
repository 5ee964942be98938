/*
 * Applies the 1.35 changes in the AfterRemoveTriggersAndKeys sync step, each block gated on
 * VspCompareTo returning -1 for the old database version. It adds PollDataType to
 * Table_CurVal_Params and rebuilds that table's index around the new column. It also drops three
 * EquipType columns, creates MeasureSchemeAnalysisSetting and adds OPC columns to Set. The shared
 * data layer goes to every UpdateColumnWithDefValue call.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_35
        : DbUpdateHelper
    {
        /// <summary>
        /// Применение обновлений
        /// </summary>
        public DbUpdateHelper_1_35(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 35, 14))
        {

        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            // The data layer and session are opened before the step check, so they are created and
            // disposed on every step.
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            using (var uow = new Session(dataLayer))
            {
                if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    return;

                #region 1.35.0
                // Region 1.35.0 is gated on 1.35.1 and also requires Table_CurVal_Params to exist.
                // PollDataType is added with default 8 only when missing. The column step comes
                // first because the recreated iTable_CurVal_Params1 lists PollDataType among its
                // five columns.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 35, 1)) == -1 &&
                   ExistTable("Table_CurVal_Params"))
                {
                    if (!ExistColumn("Table_CurVal_Params", "PollDataType"))
                    {
                        UpdateColumnWithDefValue("Table_CurVal_Params", "PollDataType", DBColumnType.Int32, false, 0, dataLayer, 8);
                    }
                    DropIndex("Table_CurVal_Params", "iTable_CurVal_Params1");
                    CreateIndex("Table_CurVal_Params", "iTable_CurVal_Params1", new[] { "EquipId", "PollTimeUtc", "EquipTypeParamId", "ChannelNumber", "PollDataType" }, true);
                    // Reloads the table definition from the database into SyncInfo.ExistDbTables,
                    // so later readers of that cache see the new column and index instead of the
                    // earlier definition.
                    SyncInfo.ExistDbTables["Table_CurVal_Params"] = SyncInfo.Provider.GetDBTableFromBase("Table_CurVal_Params");
                }
                #endregion
                #region 1.35.1,1.35.2

                #endregion
                #region 1.35.3
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 35, 3)) == -1)
                {
                    // Each of the three EquipType columns is dropped only when ExistColumn finds
                    // it, so a database lacking any of them still gets through.
                    if (ExistColumn("EquipType", "Category"))
                        DropColumn("EquipType", "Category");
                    if (ExistColumn("EquipType", "Purpose"))
                        DropColumn("EquipType", "Purpose");
                    if (ExistColumn("EquipType", "DriverFileName"))
                        DropColumn("EquipType", "DriverFileName");
                }

                #endregion
                #region 1.35.4,1.35.5
                #endregion
                #region 1.35.6
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 35, 6)) == -1)
                {
                    if (!ExistTable("MeasureSchemeAnalysisSetting"))
                    {
                        var dbtable = new DBTable("MeasureSchemeAnalysisSetting");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);
                        AddColumn(dbtable, "MeasureSchemeId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "IsSummer", DBColumnType.Boolean, false, 0, false);
                        AddColumn(dbtable, "CommonEvent", DBColumnType.Int16, false, 0, false);
                        // The scope fields and Value are the columns passed true as the fourth
                        // argument; IsSummer, CommonEvent and Enable are passed false.
                        AddColumn(dbtable, "ScopeSystemType", DBColumnType.Int16, true, 0, false);
                        AddColumn(dbtable, "ScopeChannelType", DBColumnType.Byte, true, 0, false);
                        AddColumn(dbtable, "ScopeChannelNumber", DBColumnType.Byte, true, 0, false);
                        AddColumn(dbtable, "ScopeChannelIsExclude", DBColumnType.Boolean, true, 0, false);
                        AddColumn(dbtable, "Value", DBColumnType.String, true, 0, false);
                        AddColumn(dbtable, "Enable", DBColumnType.Boolean, false, 0, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }


                }
                #endregion
                #region 1.35.7--1.35.10
                #endregion
                #region 1.35.11
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 35, 11)) == -1)
                {
                    // OpcNodeIdStyle is added to Set with default 0 through the data layer, and
                    // OpcPollPeriod as a string with size argument 20.
                    UpdateColumnWithDefValue("Set","OpcNodeIdStyle", DBColumnType.Int32, false, 0, dataLayer, 0);
                    UpdateColumn("Set","OpcPollPeriod", DBColumnType.String, true, 20);
                }
                #endregion
                #region 1.35.12
                
                #endregion
                #region 1.35.13
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 35, 13)) == -1)
                {
                    // Adds OpcQualityBetweenPoll to Set with default 0, gated separately on
                    // 1.35.13.
                    UpdateColumnWithDefValue("Set", "OpcQualityBetweenPoll", DBColumnType.Int32, false, 0, dataLayer, 0);
                }
                #endregion
                



            }



        }
    }
}
