/*
 * Brings a 1.00 database schema up to 1.01 by adding tables and columns through the DbUpdateHelper
 * base methods. WorkStep opens its own data layer over the existing schema on each call, using
 * SyncInfo.Provider and the shared VspDataHelper.XpoDictionary. It acts only for the Prepare and
 * AfterRemoveTriggersAndKeys steps. Each table is created only after an ExistTable check and each
 * column only through an IfNeed call, so repeating a step leaves an already updated schema as it
 * is.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Ionic.Zip;
using Ionic.Zlib;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    /// <summary>
    /// Helper для обновления БД 1.00 -> 1.01
    /// </summary>
    public class DbUpdateHelper_1_01 : DbUpdateHelper
    {
        /// <summary>
        /// new Version(1, 1) leaves Build and Revision at -1, so System.Version ranks it below new
        /// Version(1, 1, 0) in comparisons.
        /// </summary>
        public DbUpdateHelper_1_01(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo,
            new Version(1, 1)) //Можно использовать SyncTable.GetActualVersion() - будет последняя версия, для кот. есть Helper. Здесь нужна конкретная - для кот. пишется этот Helper
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            // The data layer and session are disposed at the end of every call, so nothing opened
            // here carries over from one step to the next.
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(VspDataHelper.XpoDictionary, SyncInfo.Provider))
            using (new Session(dataLayer))
            {
                // Steps other than Prepare and AfterRemoveTriggersAndKeys match no case and change
                // nothing.
                switch (step)
                {
                    case SyncOperationStepEnum.Prepare:
                        // The Backup table is the only change made in Prepare. Its Id is the
                        // primary key and the only column passed true as the last AddColumn
                        // argument.
                        if (!ExistTable("Backup"))
                        {
                            var table = new DBTable("Backup");
                            AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                            AddPrimaryKey(table, "Id");
                            AddColumn(table, "Time", DBColumnType.DateTime, false, 0, false);
                            AddColumn(table, "FileName", DBColumnType.String, false, 0, false);
                            AddColumn(table, "DbVersion", DBColumnType.String, false, 50, false);

                            CreateTable(table);
                        }
                        break;
                    case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:
                        // Equip and User get a RowVersion column only if it is missing, and
                        // CreateRowVersionIfNeed is given the open data layer. The next call adds
                        // Equip.Password as a nullable string of size 20.
                        CreateRowVersionIfNeed("Equip", dataLayer);
                        CreateColumnIfNeed("Equip", "Password", DBColumnType.String, true, 20);
                        CreateRowVersionIfNeed("User", dataLayer);
                        if (!ExistTable("SystemMessage"))
                        {
                            var table = new DBTable("SystemMessage");
                            AddPrimaryKey(table, "Id");
                            AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(table, "SystemNodeId", DBColumnType.Int32, true, 0, false);
                            AddColumn(table, "GroupConnectionId", DBColumnType.Int32, true, 0, false); //Может не быть!
                            AddColumn(table, "EquipId", DBColumnType.Int32, true, 0, false);
                            AddColumn(table, "TimeReceived", DBColumnType.DateTime, false, 0, false);
                            AddColumn(table, "TimeEvent", DBColumnType.DateTime, true, 0, false);
                            AddColumn(table, "Type", DBColumnType.Byte, false, 0, false);
                            AddColumn(table, "Code", DBColumnType.Int16, true, 0, false);
                            AddColumn(table, "DriverType", DBColumnType.Int16, true, 0, false);
                            AddColumn(table, "Status", DBColumnType.Byte, false, 0, false);
                            CreateTable(table);
                        }

                        // SystemMessageStatus is defined with a RowVersion column from the start,
                        // while SystemMessage is not. Its DriverType is passed false, so it is
                        // non-nullable, where SystemMessage passes true; DbUpdateHelper_1_02
                        // checks IsNullable on this column and relaxes it.
                        if (!ExistTable("SystemMessageStatus"))
                        {
                            var table = new DBTable("SystemMessageStatus");
                            AddPrimaryKey(table, "Id");
                            AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(table, "SystemNodeId", DBColumnType.Int32, true, 0, false);
                            AddColumn(table, "GroupConnectionId", DBColumnType.Int32, true, 0, false); //Может не быть!
                            AddColumn(table, "EquipId", DBColumnType.Int32, true, 0, false);
                            AddColumn(table, "TimeReceived", DBColumnType.DateTime, false, 0, false);
                            AddColumn(table, "TimeEvent", DBColumnType.DateTime, true, 0, false);
                            AddColumn(table, "Type", DBColumnType.Byte, false, 0, false);
                            AddColumn(table, "Data", DBColumnType.ByteArray, true, 0, false);

                            AddColumn(table, "DriverType", DBColumnType.Int16, false, 0, false);
                            AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                            CreateTable(table);
                        }

                        // Every column of SystemMessageUser is non-nullable, so each row must
                        // carry a message id, a user id and a confirmation time.
                        if (!ExistTable("SystemMessageUser"))
                        {
                            var table = new DBTable("SystemMessageUser");
                            AddPrimaryKey(table, "Id");
                            AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(table, "SystemMessageId", DBColumnType.Int32, false, 0, false);
                            AddColumn(table, "UserId", DBColumnType.Int32, false, 0, false);
                            AddColumn(table, "TimeConfirm", DBColumnType.DateTime, false, 0, false);
                            CreateTable(table);
                        }

                        // Set gets a nullable SystemId here, and DbUpdateHelper_1_02 drops it
                        // again in favour of SystemNodeId.
                        CreateColumnIfNeed("Set", "SystemId", DBColumnType.Int32, true, 0);
                        CreateRowVersionIfNeed("Set", dataLayer);
                        break;
                }
            }
        }
    }
}
