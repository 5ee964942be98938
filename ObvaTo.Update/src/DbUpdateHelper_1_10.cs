/*
 * At the step after triggers and keys are removed, creates the EquipList, EquipListItem,
 * EquipReport, EquipSeason and Address tables where missing, each with Id as primary key. It then
 * changes Node by adding AddressId and dropping its Address text column. Each table creation is
 * guarded by ExistTable, so repeating the step creates no table twice. Every other step returns
 * without changes.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_10 : DbUpdateHelper
    {
        public DbUpdateHelper_1_10(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 10))
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            using (var layer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            using (var session = new Session(layer))
            {
                if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    return;
                if (!ExistTable("EquipList"))
                {
                    // Of the five tables here, only EquipList has a RowVersion column.
                    DBTable newTable = new DBTable("EquipList");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    AddColumn(newTable, "Name", DBColumnType.String, false, 80, false);
                    AddColumn(newTable, "RowVersion", DBColumnType.Int32, false, 0, false);
                    CreateTable(newTable);
                }
                if (!ExistTable("EquipListItem"))
                {
                    // EquipListItem pairs an EquipListId with an EquipId. Both are plain required
                    // Int32 columns, and no constraint is declared for them here.
                    DBTable newTable = new DBTable("EquipListItem");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    AddColumn(newTable, "EquipListId", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "EquipId", DBColumnType.Int32, false, 0, false);
                    CreateTable(newTable);
                }
                if (!ExistTable("EquipReport"))
                {
                    DBTable newTable = new DBTable("EquipReport");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    AddColumn(newTable, "EquipId", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "ReportId", DBColumnType.Int32, false, 0, false);
                    // ReportTemplateName is the only nullable column of EquipReport, and it is
                    // limited to 50 characters.
                    AddColumn(newTable, "ReportTemplateName", DBColumnType.String, true, 50, false);
                    AddColumn(newTable, "DataSource", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "IsWorkInSummer", DBColumnType.Boolean, false, 0, false);
                    AddColumn(newTable, "IsWorkInWinter", DBColumnType.Boolean, false, 0, false);
                    CreateTable(newTable);
                }
                if (!ExistTable("EquipSeason"))
                {
                    DBTable newTable = new DBTable("EquipSeason");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    AddColumn(newTable, "EquipId", DBColumnType.Int32, false, 0, false);
                    // Every EquipSeason column is required, so each row needs a start time and all
                    // three type values.
                    AddColumn(newTable, "TimeStart", DBColumnType.DateTime, false, 0, false);
                    AddColumn(newTable, "SeasonType", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "SourceType", DBColumnType.Int32, false, 0, false);
                    AddColumn(newTable, "ConfirmType", DBColumnType.Int32, false, 0, false);
                    CreateTable(newTable);
                }
                if (!ExistTable("Address"))
                {
                    DBTable newTable = new DBTable("Address");
                    AddPrimaryKey(newTable, "Id");
                    AddColumn(newTable, "Id", DBColumnType.Int32, false, 0, true);
                    // AddressId inside Address is nullable, so a row can have no value there. All
                    // other columns are required.
                    AddColumn(newTable, "AddressId", DBColumnType.Int32, true, 0, false);
                    AddColumn(newTable, "Name", DBColumnType.String, false, 200, false);
                    AddColumn(newTable, "Type", DBColumnType.Int32, false, 0, false);
                    CreateTable(newTable);
                }
                // AddressId is nullable, so existing Node rows need no value when it is added.
                // Nothing in this method copies the text in Node.Address (the 80-character string
                // from version 1.08) before that column is dropped on the next line.
                UpdateColumn("Node", "AddressId", DBColumnType.Int32, true, 0);
                DropColumn("Node", "Address");
            }
        }
    }
}
