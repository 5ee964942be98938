/*
 * Moves a 1.01 schema to 1.02 during the AfterRemoveTriggersAndKeys step and does nothing for any
 * other step. It adds the SystemNodeProperty table and new columns and drops obsolete ones. It
 * also edits data through a Session over a data layer built on a fresh ReflectionDictionary, with
 * XPClassInfo objects made from the table definitions in SyncInfo.ExistDbTables. Schema changes
 * that affect existing rows are ordered around those updates: a column is made nullable before
 * nulls are written, and filled before it is made non-nullable.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using Ionic.Zip;
using Ionic.Zlib;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    /// <summary>
    /// Helper для обновления БД 1.01 -> 1.02
    /// </summary>
    public class DbUpdateHelper_1_02 : DbUpdateHelper
    {
        public DbUpdateHelper_1_02(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo,
            new Version(1, 2)) //Можно использовать SyncTable.GetActualVersion() - будет последняя версия, для кот. есть Helper. Здесь нужна конкретная - для кот. пишется этот Helper
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            // Class infos for the data updates below are created in this dictionary on demand from
            // table definitions, not taken from mapped classes.
            var xpoDictionary = new ReflectionDictionary(); //чтобы не искать в текущей сборке
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(xpoDictionary, SyncInfo.Provider))
            using (var session = new Session(dataLayer))
            {
                switch (step)
                {
                    case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:
                        // The DBTable object is built even when the table exists, but it is only
                        // filled and created inside the check.
                        var tableSystemNodeProperty = new DBTable("SystemNodeProperty");
                        if (!ExistTable("SystemNodeProperty"))
                        {
                            AddPrimaryKey(tableSystemNodeProperty, "Id");
                            AddColumn(tableSystemNodeProperty, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(tableSystemNodeProperty, "SystemNodeId", DBColumnType.Int32, false, 0, false);
                            AddColumn(tableSystemNodeProperty, "Name", DBColumnType.String, false, 50, false);
                            AddColumn(tableSystemNodeProperty, "Value", DBColumnType.String, false, 0, false);
                            AddColumn(tableSystemNodeProperty, "RowVersion", DBColumnType.Int32, false, 0,
                                false); //сразу с RowVersion
                            CreateTable(tableSystemNodeProperty);
                        }

                        CreateColumnIfNeed("SystemNode", "InternalAddress", DBColumnType.String, false, 50, dataLayer,
                            "127.0.0.1");
                        CreateColumnIfNeed("SystemNode", "ExternalAddress", DBColumnType.String, true, 50);
                        CreateColumnIfNeed("SystemNode", "ApplicationServicePort", DBColumnType.Int32, false, 0, dataLayer,
                            5511);
                        CreateColumnIfNeed("SystemNode", "DataServicePort", DBColumnType.Int32, false, 0, dataLayer,
                            5512);
                        CreateColumnIfNeed("SystemNode", "TransportServicePort", DBColumnType.Int32, false, 0, dataLayer,
                            5513);

                        // TimeReceivedUtc is added as non-nullable; existing rows get the update time.
                        CreateColumnIfNeed("SystemMessage", "TimeReceivedUtc", DBColumnType.DateTime, false, 0, dataLayer,
                            DateTime.UtcNow);
                        CreateColumnIfNeed("SystemMessage", "Error", DBColumnType.Int32, true, 0);

                        // SystemId on Set, added by DbUpdateHelper_1_01, is dropped and a nullable
                        // SystemNodeId is added. The values in SystemId are not copied across.
                        DropColumn("Set", "SystemId");
                        CreateColumnIfNeed("Set", "SystemNodeId", DBColumnType.Int32, true, 0);


                        // Drops four Equip columns and then adds a nullable EquipId.
                        DropColumn("Equip", "PollData");
                        DropColumn("Equip", "PollDataControl");
                        DropColumn("Equip", "PollDataAutoRequest");
                        DropColumn("Equip", "BusAddressGatewayEquip");
                        CreateColumnIfNeed("Equip", "EquipId", DBColumnType.Int32, true, 0);


                        // This block runs only while DriverType is still non-nullable, as
                        // DbUpdateHelper_1_01 creates it, so a repeated step skips it.
                        // UpdateColumn must come first, because the column accepts null only after
                        // it. Then every row with DriverType 0 gets null: a value of 0 becomes
                        // null, while 3 stays 3.
                        if (!FindColumn("SystemMessageStatus", "DriverType").IsNullable)
                        {
                            UpdateColumn("SystemMessageStatus", "DriverType", DBColumnType.Int16, true, 0);
                            var xpClassInfoSystemMessageStatus = xpoDictionary.CreateXPClassInfoByTableAlwaysCreateNew(
                                SyncInfo.ExistDbTables["SystemMessageStatus"]);
                            session.Update(xpClassInfoSystemMessageStatus, "DriverType", null,
                                new BinaryOperator("DriverType", 0));
                        }


                        // UserGroup is created nullable so existing rows can stand without a
                        // value, then it is filled, then it is made non-nullable. The user named
                        // admin gets 1, and any other user, such as operator, gets 2.
                        if (!ExistColumn("User", "UserGroup"))
                        {
                            CreateColumn("User", "UserGroup", DBColumnType.Int32, true, 0);
                            var xpClassInfoUser =
                                xpoDictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["User"]);
                            session.Update(xpClassInfoUser, "UserGroup", 1,
                                new BinaryOperator("Name", "admin")); //Обновляем у Admin
                            session.Update(xpClassInfoUser, "UserGroup", 2, new BinaryOperator("Name", "admin",
                                BinaryOperatorType.NotEqual)); //Обновляем у всех остальных
                            UpdateColumn("User", "UserGroup", DBColumnType.Int32, false, 0);
                        }

                        // Runs on every pass. It deletes SystemProperty rows whose Name equals
                        // either of the two listed keys and leaves all other rows; if none match,
                        // nothing is removed.
                        var xpClassInfoSystemProperty =
                            xpoDictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["SystemProperty"]);
                        session.Delete(xpClassInfoSystemProperty,
                            CriteriaOperator.Or(
                                new BinaryOperator("Name", "PollDataProperties.Common.AutoDisableControl"),
                                new BinaryOperator("Name", "PollDataProperties.Common.AutoEnableControl")));
                        break;
                }
            }
        }
    }
}
