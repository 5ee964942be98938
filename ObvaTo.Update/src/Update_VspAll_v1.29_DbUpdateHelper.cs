/*
 * Brings a database's schema and some data up through the 1.29 builds. All the work happens in the
 * AfterRemoveTriggersAndKeys sync step. Blocks run in ascending build order, and each one is gated
 * on SyncInfo.Args.DBVersionOld, so an older database meets more gates in one pass. Most blocks
 * create tables behind an ExistTable check or add and alter columns. Others remove present
 * statistics for some equipment types and turn the SystemMessageUser confirmation timestamp into a
 * flag. One data layer and one session, opened at the start of WorkStep, serve the helper calls
 * and the bulk update that need them.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
namespace ObvaTo.Update
{
    /// <summary>
    /// Passes 1.29.28 to the base class along with the sync objects. The region headings name the
    /// builds each block covers and mark the numbers that brought no change.
    /// </summary>
    public class DbUpdateHelper_1_29
        : DbUpdateHelper
    {
        /// <summary>
        /// Применение обновлений
        /// </summary>
        public DbUpdateHelper_1_29(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 29, 28))
        {

        }


        /// <summary>
        /// Returns at once for any step other than AfterRemoveTriggersAndKeys. Each gate runs its
        /// block only when VspCompareTo returns -1 for the old database version against that
        /// block's build. Reading -1 as older, a database at 1.29.20 passes only the 1.29.24 and
        /// 1.29.27 gates, while one at 1.29.0 passes all of them, top to bottom.
        /// </summary>
        public override void WorkStep(SyncOperationStepEnum step)
        {
            // Opens a data layer over SyncInfo.Provider through CreateSchemaAlreadyExists with an
            // empty ReflectionDictionary, then a Session on top of it. The using blocks dispose
            // both when the method leaves, including on the early return below.
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            using (var uow = new Session(dataLayer))
            {
                // This check sits inside the using blocks, so the data layer and session are
                // created and disposed even on steps that change nothing.
                if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    return;

                #region 1.29.0/1.29.1/1.29.2

                // Covers builds 1.29.0 to 1.29.2, gated on 1.29.2. It adds three tables with one
                // shared layout (Id, an owner id, Name, Data, Size, TimeChanged) that differ only
                // in the owner id column.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 2)) == -1)
                {
                    // Each CreateTable in this method sits behind ExistTable, so no table is built
                    // when that check already finds one by the same name.
                    if (!ExistTable("EquipFile"))
                    {
                        var dbtable = new DBTable("EquipFile");
                        // The primary key is declared on Id before the Id column is added. Id is
                        // the only column given true as the last AddColumn argument, here and in
                        // every table built in this method.
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);
                        AddColumn(dbtable, "EquipId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "Name", DBColumnType.String, false, 512, false);
                        AddColumn(dbtable, "Data", DBColumnType.ByteArray, false, 0, false);
                        AddColumn(dbtable, "Size", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "TimeChanged", DBColumnType.DateTime, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("MeasureSchemeFile"))
                    {
                        var dbtable = new DBTable("MeasureSchemeFile");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);
                        AddColumn(dbtable, "MeasureSchemeId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "Name", DBColumnType.String, false, 512, false);
                        AddColumn(dbtable, "Data", DBColumnType.ByteArray, false, 0, false);
                        AddColumn(dbtable, "Size", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "TimeChanged", DBColumnType.DateTime, false, 0, false);
                        CreateTable(dbtable);
                    }

                    // NodeFile repeats the layout with NodeId as its owner column. None of the
                    // three tables gets a RowVersion column here; the 1.29.11 block adds one
                    // later.
                    if (!ExistTable("NodeFile"))
                    {
                        var dbtable = new DBTable("NodeFile");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);
                        AddColumn(dbtable, "NodeId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "Name", DBColumnType.String, false, 512, false);
                        AddColumn(dbtable, "Data", DBColumnType.ByteArray, false, 0, false);
                        AddColumn(dbtable, "Size", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "TimeChanged", DBColumnType.DateTime, false, 0, false);
                        CreateTable(dbtable);
                    }
                }

                #endregion

                #region 1.29.3/1.29.4/1.29.5


                // Builds 1.29.3 to 1.29.5 add BalanceGroup and BalanceGroupItem. An item names its
                // parent through ParentBalanceGroupId.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 5)) == -1)
                {
                    if (!ExistTable("BalanceGroup"))
                    {
                        var dbtable = new DBTable("BalanceGroup");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);
                        AddColumn(dbtable, "Name", DBColumnType.String, false, 80, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("BalanceGroupItem"))
                    {
                        var dbtable = new DBTable("BalanceGroupItem");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);
                        AddColumn(dbtable, "ParentBalanceGroupId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "IsSource", DBColumnType.Boolean, false, 0, false);
                        // MeasureSchemeId, MeasureSchemeListId and BalanceGroupId are the only
                        // BalanceGroupItem columns passed true as the fourth AddColumn argument.
                        AddColumn(dbtable, "MeasureSchemeId", DBColumnType.Int32, true, 0, false);
                        AddColumn(dbtable, "MeasureSchemeListId", DBColumnType.Int32, true, 0, false);
                        AddColumn(dbtable, "BalanceGroupId", DBColumnType.Int32, true, 0, false);
                        CreateTable(dbtable);
                    }
                }

                #endregion

                #region 1.29.6

                // Alters six existing present-value tables. A name missing from
                // SyncInfo.ExistDbTables is skipped, not created, so only databases that already
                // hold the table are touched.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 6)) == -1)
                {
                    foreach (string tableName in new[]
                    {
                        "Table_MKTS_SB_04_Present_Hour",
                        "Table_MKTS_SB_04_Present_Day",
                        "Table_MKTS_SB_04_Present_Month",
                        "Table_MKTS_SB_05_Present_Hour",
                        "Table_MKTS_SB_05_Present_Day",
                        "Table_MKTS_SB_05_Present_Month",

                    })
                    {
                        DBTable dBTable;
                        if (SyncInfo.ExistDbTables.TryGetValue(tableName, out dBTable))
                        {
                            // Tables whose name starts with Table_MKTS_SB_04 get 4 channels, the
                            // others 2. For each channel, M1_n to M3_n and then t1_n to t3_n are
                            // set to Double. An SB_05 table therefore gets 12 UpdateColumn calls
                            // (M1_1, M2_1, M3_1, t1_1, t2_1, t3_1, then the same for channel 2),
                            // and an SB_04 table gets 24.
                            int channelCountMax = tableName.StartsWith("Table_MKTS_SB_04") ? 4 : 2;
                            for (int channelNumber = 1; channelNumber <= channelCountMax; channelNumber++)
                            {
                                for (int sysNumber = 1; sysNumber <= 3; sysNumber++)
                                    UpdateColumn(tableName, string.Format("M{0}_{1}", sysNumber, channelNumber), DBColumnType.Double, true, 0);
                                for (int sysNumber = 1; sysNumber <= 3; sysNumber++)
                                    UpdateColumn(tableName, string.Format("t{0}_{1}", sysNumber, channelNumber), DBColumnType.Double, true, 0);
                            }
                        }
                    }
                }

                #endregion

                #region 1.29.7


                // Adds the UserBalanceGroup link table, which pairs UserId with BalanceGroupId and
                // carries a RowVersion column.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 7)) == -1)
                {
                    if (!ExistTable("UserBalanceGroup"))
                    {
                        var dbtable = new DBTable("UserBalanceGroup");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);
                        AddColumn(dbtable, "UserId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "BalanceGroupId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }
                }

                #endregion

                #region 1.29.8

                // Removes present statistics for MKTS_177 and GE82_1 through
                // DeletePresentStatistic on the shared data layer. The 1.29.15 block makes the
                // same two calls, so a database older than 1.29.8 has them run twice in one pass.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 8)) == -1)
                {
                    DeletePresentStatistic(dataLayer, EquipTypeCodeEnum.MKTS_177);
                    DeletePresentStatistic(dataLayer, EquipTypeCodeEnum.GE82_1);

                }
                #endregion
                #region 1.29.9

                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 9)) == -1)
                {
                    // Saves the provider's command timeout and sets it to 0 while NotificationDone
                    // is added to SystemMessage with false as its default. The finally block
                    // restores the saved value even if the call throws, so later steps run with
                    // the provider's previous timeout.
                    int oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;
                    try
                    {
                        SyncInfo.Provider.CommandTimeOut = 0;
                        UpdateColumnWithDefValue("SystemMessage", "NotificationDone", DBColumnType.Boolean, false, 0, dataLayer, false);
                    }
                    finally
                    {
                        SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                    }
                }
                #endregion

                #region 1.29.10(пропуск нумерации)
                #endregion

                #region 1.29.11
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 11)) == -1)
                {
                    // Adds RowVersion to the three file tables from the 1.29.2 block.
                    // CreateRowVersionIfNeed gets the shared data layer with each table name.
                    CreateRowVersionIfNeed("EquipFile", dataLayer);
                    CreateRowVersionIfNeed("MeasureSchemeFile", dataLayer);
                    CreateRowVersionIfNeed("NodeFile", dataLayer);
                }
                #endregion

                #region 1.29.12
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 12)) == -1)
                {
                    // Adds TimeConfirmUtc to SystemMessageUser. The 1.29.24 block later turns it
                    // into IsConfirm and drops it, so a database older than 1.29.12 gains and
                    // loses the column in the same run.
                    UpdateColumn("SystemMessageUser", "TimeConfirmUtc", DBColumnType.DateTime, true, 0);
                }
                #endregion

                #region 1.29.13
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 13)) == -1)
                {
                    // Both new GroupConnection columns are strings with 30 as the size argument
                    // and true as the fourth argument.
                    UpdateColumn("GroupConnection", "PhoneNumber2", DBColumnType.String, true, 30);
                    UpdateColumn("GroupConnection", "PhoneIMEI2", DBColumnType.String, true, 30);
                }
                #endregion

                #region 1.29.14

                // Adds the file store and the map tables. File holds Data with a Compressed flag;
                // GISComFile and RasterMapImage carry a FileId column. MapArea, MapLevel,
                // MapMeasureScheme and MapNode carry MapId. RasterMapLayer carries
                // RasterMapImageId, and RasterMapObject carries RasterMapLayerId.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 14)) == -1)
                {
                    if (!ExistTable("File"))
                    {
                        var dbtable = new DBTable("File");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        AddColumn(dbtable, "Data", DBColumnType.ByteArray, false, 0, false);
                        AddColumn(dbtable, "Compressed", DBColumnType.Boolean, false, 0, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("GISComFile"))
                    {
                        var dbtable = new DBTable("GISComFile");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        AddColumn(dbtable, "Name", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "GISType", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "Version", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "FullVersion", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "FileId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "Hash", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("Map"))
                    {
                        var dbtable = new DBTable("Map");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        // Map's string columns are passed 0 as their size, unlike the fixed 50
                        // used for Name, Version and Hash in GISComFile.
                        AddColumn(dbtable, "Name", DBColumnType.String, false, 0, false);
                        AddColumn(dbtable, "GISType", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "ConnectParams", DBColumnType.String, false, 0, false);
                        AddColumn(dbtable, "MapObjectParams", DBColumnType.String, false, 0, false);
                        AddColumn(dbtable, "StreetDefines", DBColumnType.String, false, 0, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("MapArea"))
                    {
                        var dbtable = new DBTable("MapArea");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        AddColumn(dbtable, "AddressId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "MapId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "MapObjectId", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("MapLevel"))
                    {
                        var dbtable = new DBTable("MapLevel");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        // AddressType is the only MapLevel column passed true as the fourth
                        // argument.
                        AddColumn(dbtable, "AddressType", DBColumnType.Int32, true, 0, false);
                        AddColumn(dbtable, "MapId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "MapObjectId", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "TypeLevel", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("MapMeasureScheme"))
                    {
                        var dbtable = new DBTable("MapMeasureScheme");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        AddColumn(dbtable, "MeasureSchemeId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "MapId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "MapObjectId", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("MapNode"))
                    {
                        var dbtable = new DBTable("MapNode");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        AddColumn(dbtable, "NodeId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "MapId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "MapObjectId", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("RasterMapImage"))
                    {
                        var dbtable = new DBTable("RasterMapImage");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        AddColumn(dbtable, "Name", DBColumnType.String, false, 255, false);
                        AddColumn(dbtable, "FileId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "Hash", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("RasterMapLayer"))
                    {
                        var dbtable = new DBTable("RasterMapLayer");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        AddColumn(dbtable, "Name", DBColumnType.String, false, 50, false);
                        AddColumn(dbtable, "RasterMapImageId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "Position", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "Visible", DBColumnType.Boolean, false, 0, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }

                    if (!ExistTable("RasterMapObject"))
                    {
                        var dbtable = new DBTable("RasterMapObject");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);

                        AddColumn(dbtable, "RasterMapLayerId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "RasterMapObjectType", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "BorderColor", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "BorderColorBlink", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "FillColor", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "FillColorBlink", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "BorderWidth", DBColumnType.Single, false, 0, false);
                        AddColumn(dbtable, "ScaleBorder", DBColumnType.Boolean, false, 0, false);
                        AddColumn(dbtable, "Blink", DBColumnType.Boolean, false, 0, false);
                        AddColumn(dbtable, "Visible", DBColumnType.Boolean, false, 0, false);
                        // RasterMapObject is created with a Name column that the 1.29.17 block
                        // renames to Data. A database older than 1.29.14 goes through both steps
                        // in one run.
                        AddColumn(dbtable, "Name", DBColumnType.String, false, 0, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }
                }
                #endregion
                #region 1.29.15
                // Repeats the 1.29.8 deletions for MKTS_177 and GE82_1, so a database already at
                // 1.29.8 but below 1.29.15 also gets them.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 15)) == -1)
                {
                    DeletePresentStatistic(dataLayer, EquipTypeCodeEnum.MKTS_177);
                    DeletePresentStatistic(dataLayer, EquipTypeCodeEnum.GE82_1);
                }
                #endregion
                #region 1.29.16/1.29.17
                // Region 1.29.16/1.29.17 is gated on 1.29.17 and renames RasterMapObject.Name to
                // Data.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 17)) == -1)
                {
                    RenameColumn("RasterMapObject", "Name", "Data");
                }
                #endregion

                #region 1.29.18/1.29.19

                #endregion
                #region 1.29.20
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 20)) == -1)
                {
                    // Removes present statistics for GE82_6 as well.
                    DeletePresentStatistic(dataLayer, EquipTypeCodeEnum.GE82_6);
                }
                #endregion
                #region 1.29.21/1.29.22/1.29.23
              
                #endregion

                #region 1.29.24
                // Turns the SystemMessageUser timestamp into a flag, but only while TimeConfirmUtc
                // still exists. IsConfirm is added with true as the fourth argument, filled from
                // TimeConfirmUtc, re-declared with false as that argument, and then TimeConfirmUtc
                // is dropped. The fill reads TimeConfirmUtc, so it has to finish before
                // DropColumn, and every row holds an IsConfirm value before the column is
                // re-declared.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 24)) == -1)
                {
                    if (ExistColumn("SystemMessageUser", "TimeConfirmUtc"))
                    {
                        UpdateColumn("SystemMessageUser", "IsConfirm", DBColumnType.Boolean, true, 0);

                        // Builds class metadata for the bulk update from the SystemMessageUser
                        // definition cached in SyncInfo.ExistDbTables.
                        var dbClassInfoSMU = dataLayer.Dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemMessageUser"]);

                        // Zeroes the provider's command timeout around both updates and restores
                        // it in finally, as in the 1.29.9 block.
                        int oldCommandTimeOut = SyncInfo.Provider.CommandTimeOut;
                        try
                        {
                            SyncInfo.Provider.CommandTimeOut = 0;
                            // The two criteria split rows on whether TimeConfirmUtc is null, so
                            // every row gets a value: a row with no confirmation time gets false,
                            // and a row with any time gets true.
                            uow.Update(dbClassInfoSMU, "IsConfirm", false, CriteriaOperator.Parse("[TimeConfirmUtc] is null"));
                            uow.Update(dbClassInfoSMU, "IsConfirm", true, CriteriaOperator.Parse("Not([TimeConfirmUtc] is null)"));
                        }
                        finally
                        {
                            SyncInfo.Provider.CommandTimeOut = oldCommandTimeOut;
                        }
                        UpdateColumn("SystemMessageUser", "IsConfirm", DBColumnType.Boolean, false, 0);
                        DropColumn("SystemMessageUser", "TimeConfirmUtc");
                    }
                }
                #endregion
                #region 1.29.25/1.29.26 ПРОПУСК НУМЕРАЦИИ
                #endregion
                #region 1.29.27
                // Adds the UserNode link table between users and nodes. It then extends
                // BalanceGroupItem with NodeId (true as the fourth argument) and with SubGroup,
                // whose default 0 goes through UpdateColumnWithDefValue with the data layer.
                if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 29, 27)) == -1)
                {
                    if (!ExistTable("UserNode"))
                    {
                        var dbtable = new DBTable("UserNode");
                        AddPrimaryKey(dbtable, "Id");
                        AddColumn(dbtable, "Id", DBColumnType.Int32, false, 0, true);
                        AddColumn(dbtable, "UserId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "NodeId", DBColumnType.Int32, false, 0, false);
                        AddColumn(dbtable, "RowVersion", DBColumnType.Int32, false, 0, false);
                        CreateTable(dbtable);
                    }
                    UpdateColumn("BalanceGroupItem", "NodeId", DBColumnType.Int32, true, 0);
                    UpdateColumnWithDefValue("BalanceGroupItem", "SubGroup", DBColumnType.Int32, false, 0, dataLayer, 0);
                }
                #endregion


            }
        }
          

    }
}
