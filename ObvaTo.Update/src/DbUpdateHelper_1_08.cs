/*
 * Adds the scheme and measurement tables at the step after triggers and keys are removed. Scheme,
 * SchemeChannel, Node, MeasureScheme and MeasureSchemeParam are each built as a DBTable and
 * created only if missing, so repeating the step does not create them twice. A few columns are
 * then reapplied on tables that may already exist. The linking columns (SchemeId, NodeId,
 * MeasureSchemeId, SchemeChannelId) are plain Int32 columns, and this method declares no
 * constraint for them.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_08 : DbUpdateHelper
    {
        public DbUpdateHelper_1_08(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 8))
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            using (var layer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            using (var session = new Session(layer))
            {
                if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    return;
                if (!ExistTable("Scheme"))
                {
                    // Each new table registers Id as primary key, then adds its columns, then
                    // makes one CreateTable call. Id is the only column passed true in the last
                    // argument.
                    DBTable newTable = new DBTable("Scheme");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    AddColumn(newTable, "Name", DBColumnType.String, false, 200, false);
                    AddColumn(newTable, "IsSystem", DBColumnType.Boolean, false, 0, false);
                    AddColumn(newTable, "SystemType", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "Description", DBColumnType.String, true, 200, false);
                    AddColumn(newTable, "Crc", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "Guid", DBColumnType.String, false, 36, false);
                    AddColumn(newTable, "IsOpen", DBColumnType.Boolean, false, 0, false);
                    AddColumn(newTable, "IsDependent", DBColumnType.Boolean, false, 0, false);
                    AddColumn(newTable, "RowVersion", DBColumnType.Int32, false, 0, false);
                    CreateTable(newTable);
                }
                // These two calls run whether the table was just created or was already present,
                // so an existing Scheme table gets the same Name and Description definitions as a
                // new one.
                UpdateColumn("Scheme", "Name", DBColumnType.String, false, 200);
                UpdateColumn("Scheme", "Description", DBColumnType.String, true, 200);
                if (!ExistTable("SchemeChannel"))
                {
                    DBTable newTable = new DBTable("SchemeChannel");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    AddColumn(newTable, "SchemeId", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "ChannelType", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "Number", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "IsExclude", DBColumnType.Boolean, false, 0, false);
                    CreateTable(newTable);
                }
                if (!ExistTable("Node"))
                {
                    DBTable newTable = new DBTable("Node");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    // Address is a string of up to 80 characters here. Version 1.10 drops it in
                    // favour of AddressId.
                    AddColumn(newTable, "Name", DBColumnType.String, false, 80, false);
                    AddColumn(newTable, "Type", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "Address", DBColumnType.String, false, 80, false);
                    AddColumn(newTable, "RowVersion", DBColumnType.Int32, false, 0, false);
                    CreateTable(newTable);
                }
                if (!ExistTable("MeasureScheme"))
                {
                    DBTable newTable = new DBTable("MeasureScheme");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    // EquipId, TimeEnd and EquipSystemNumber are nullable. SchemeId, NodeId and
                    // TimeStart are required.
                    AddColumn(newTable, "EquipId", DBColumnType.Int32, true, 0, false);
                    AddColumn(newTable, "SchemeId", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "NodeId", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "Name", DBColumnType.String, false, 200, false);
                    AddColumn(newTable, "TimeStart", DBColumnType.DateTime, false, 0, false);
                    AddColumn(newTable, "TimeEnd", DBColumnType.DateTime, true, 0, false);
                    AddColumn(newTable, "EquipSystemNumber", DBColumnType.Int32, true, 0, false);
                    AddColumn(newTable, "IsExclude", DBColumnType.Boolean, false, 0, false);
                    AddColumn(newTable, "IsWorkInSummer", DBColumnType.Boolean, false, 0, false);
                    AddColumn(newTable, "IsWorkInWinter", DBColumnType.Boolean, false, 0, false);
                    AddColumn(newTable, "RowVersion", DBColumnType.Int32, false, 0, false);
                    CreateTable(newTable);
                }
                // As with Scheme, an existing MeasureScheme has its Name definition reapplied and
                // gains EquipSystemNumber if it lacks it. A table built just above already has
                // both.
                UpdateColumn("MeasureScheme", "Name", DBColumnType.String, false, 200);
                CreateColumnIfNeed("MeasureScheme", "EquipSystemNumber", DBColumnType.Int32, true, 0, null, null);
                if (!ExistTable("MeasureSchemeParam"))
                {
                    DBTable newTable = new DBTable("MeasureSchemeParam");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    AddColumn(newTable, "MeasureSchemeId", DBColumnType.Int32, false, 0, false);
                    // SchemeChannelId is the only nullable column in this table.
                    AddColumn(newTable, "SchemeChannelId", DBColumnType.Int32, true, 0, false);
                    AddColumn(newTable, "CommonParam", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "MeasureParam", DBColumnType.String, false, 50, false);
                    CreateTable(newTable);
                }
            }
        }
    }
}
