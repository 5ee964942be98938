/*
 * Schema step for database version 1.11. When called with the AfterRemoveTriggersAndKeys step, it
 * creates the SipAccount and ReportChannel tables if they are missing. It adds or retypes columns
 * in Set, Report, GroupConnection, SystemNode, Address and several device archive tables. It also
 * sets ComSpeed and ComPort to null in GroupConnection rows whose ComPort is 0. One data layer and
 * one session, built over an already existing schema from the configured provider, serve all
 * statements and are disposed on exit; for any other step they are opened and closed with no work
 * done.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_11 : DbUpdateHelper
    {
        /// <summary>
        /// Ties this helper to version 1.11 through the base constructor; the caller supplies the
        /// sync context.
        /// </summary>
        public DbUpdateHelper_1_11(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 11))
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            // Kept in a local so that the GroupConnection class info built further down comes from
            // the same dictionary the data layer was created with.
            var dictionary = new ReflectionDictionary();

            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider))
            {
                using (var session = new Session(dataLayer))
                {
                    if (step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    {
                        //docu1. Добавить таблицу SipAccount
                        if (!ExistTable("SipAccount"))
                        {
                            // The existence check makes the step rerunnable: an existing
                            // SipAccount table is left as it is, even if its columns differ from
                            // this definition.
                            var tableId = new DBTable("SipAccount");
                            AddPrimaryKey(tableId, "Id");

                            // Id is registered as the primary key before its column is added; it
                            // is the only column here given size 0 and the trailing true argument,
                            // and ReportChannel repeats this pattern.
                            AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(tableId, "SystemNodeId", DBColumnType.Int32);
                            AddColumn(tableId, "Name", DBColumnType.String, false, 80);

                            // The column is created with the spelling RegistarServer; the 1.13
                            // helper renames it to RegistrarServer.
                            AddColumn(tableId, "RegistarServer", DBColumnType.String, false, 80);
                            AddColumn(tableId, "StunServer", DBColumnType.String, true, 80);
                            AddColumn(tableId, "Domain", DBColumnType.String, true, 80);
                            AddColumn(tableId, "UserName", DBColumnType.String, false, 80);
                            AddColumn(tableId, "AuthenticationName", DBColumnType.String, false, 80);
                            AddColumn(tableId, "Password", DBColumnType.String, true, 80);
                            AddColumn(tableId, "CountThread", DBColumnType.Int32);
                            AddColumn(tableId, "Protocol", DBColumnType.Int32);

                            AddColumn(tableId, "RowVersion", DBColumnType.Int32);

                            CreateTable(tableId);
                        }
                        //docu1. Добавить таблицу ReportChannel
                        if (!ExistTable("ReportChannel"))
                        {
                            // Same guarded creation as SipAccount, but ReportChannel gets no
                            // RowVersion column.
                            var tableId = new DBTable("ReportChannel");
                            AddPrimaryKey(tableId, "Id");

                            AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(tableId, "ReportId", DBColumnType.Int32);
                            AddColumn(tableId, "ChannelType", DBColumnType.Int32);
                            AddColumn(tableId, "Number", DBColumnType.Int32);
                            AddColumn(tableId, "IsExclude", DBColumnType.Boolean);

                            CreateTable(tableId);
                        }

                        //docu1. В таблицу Set добавляем поле IsOpcAllowed
                        UpdateColumnWithDefValue("Set", "IsOpcAllowed", DBColumnType.Boolean, false, 0, dataLayer, false);  

                        //docu1. В таблицу Report добавляем поле ReportObjectType
                        UpdateColumnWithDefValue("Report", "ReportObjectType", DBColumnType.Int32, false, 0, dataLayer, 1);

                        //docu1. В таблицу Report добавляем поле ReportType
                        UpdateColumnWithDefValue("Report", "ReportType", DBColumnType.Int32, false, 0, dataLayer, 1);

                        //docu1. В таблице Report изменяем тип колонки SystemType на DBColumnType.Int32
                        UpdateColumn("Report", "SystemType", DBColumnType.Int32, true);

                        //docu1. В таблице Report изменяем тип колонуи: IsOpenScheme на DBColumnType.Boolean
                        UpdateColumn("Report", "IsOpenScheme", DBColumnType.Boolean, true);

                        //docu1. В таблицу GroupConnection добавляем поле SipAccountId
                        UpdateColumn("GroupConnection", "SipAccountId", DBColumnType.Int32, true);

                        //docu1. В таблице GroupConnection привести типы остальных полей в соответствии с новыми объектами
                        UpdateColumn("GroupConnection", "ComPort", DBColumnType.Int32, true);

                        // ComPort and ComSpeed are both retyped to Int32 before the direct updates
                        // below compare ComPort with the integer 0.
                        UpdateColumn("GroupConnection", "ComSpeed", DBColumnType.Int32, true);

                        // Class info is built from the GroupConnection description held in
                        // SyncInfo.ExistDbTables, so the next two updates address that table
                        // directly without a persistent class.
                        var classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["GroupConnection"]);

                        // ComSpeed must be cleared first: once ComPort is set to null, the ComPort
                        // = 0 filter no longer matches those rows and ComSpeed would keep its
                        // value. Example: a row with ComPort 0 and ComSpeed 9600 ends with both
                        // null, and a row with ComPort 3 is not touched.
                        session.Update(classInfo, "ComSpeed", null, new BinaryOperator("ComPort", 0));

                        session.Update(classInfo, "ComPort", null, new BinaryOperator("ComPort", 0));

                        //docu1, docu5. В таблицу SystemNode добавляем поля OpcServicePort и OpcServiceClientPort
                        UpdateColumnWithDefValue("SystemNode", "OpcServicePort", DBColumnType.Int32, false, 0, dataLayer, 5514);

                        // The two ports get separate default values, 5514 and 5515, passed as the
                        // last argument in the same way as the Report defaults of 1.
                        UpdateColumnWithDefValue("SystemNode", "OpcServiceClientPort", DBColumnType.Int32, false, 0, dataLayer, 5515);

                        //docu1. В таблице SystemNode изменить тип поля Guid на строковую 36
                        UpdateColumn("SystemNode", "Guid", DBColumnType.String, true, 36);

                        //docu1. В таблице SystemNode привести остальные поля в соответствие с объектами
                        UpdateColumn("SystemNode", "Components", DBColumnType.Int32, true);

                        //docu1. В таблицах Table_TSRV_043_Present_Hour, Table_TSRV_043_Present_Day, Table_TSRV_043_Present_Month
                        //docu1. изменить тип полей Тф, Тош, Тэп на double
                        var tablesForUpdate = new[] { "Table_TSRV_043_Present_Hour", "Table_TSRV_043_Present_Day", "Table_TSRV_043_Present_Month" };

                        // Only existing tables are altered; for each one, the loop retypes
                        // Траб_штат1..4, Тф1..4 and Тош1..4 (twelve columns), and then Тэп, making
                        // thirteen calls per table.
                        foreach (var tableName in tablesForUpdate)
                        {
                            if (ExistTable(tableName))
                            {
                                for (var idx = 1; idx <= 4; idx++)
                                {
                                    UpdateColumn(tableName, $"Траб_штат{idx}", DBColumnType.Double, true);

                                    UpdateColumn(tableName, $"Тф{idx}", DBColumnType.Double, true);

                                    UpdateColumn(tableName, $"Тош{idx}", DBColumnType.Double, true);
                                }
                                UpdateColumn(tableName, "Тэп", DBColumnType.Double, true);
                            }
                        }

                        //docu1, docu5. В таблице Address добавить поле Hidden типа boolean
                        UpdateColumnWithDefValue("Address", "Hidden", DBColumnType.Boolean, false, 0, dataLayer, false);

                        //docu1. В таблице Table_SPT941_20_Natural_Day изменить тип поля Time_к на DBColumnType.DateTime
                        if (ExistTable("Table_SPT941_20_Natural_Day"))
                        {
                            UpdateColumn("Table_SPT941_20_Natural_Day", "Time_к", DBColumnType.DateTime, true);
                        }

                        // Each day table is checked on its own, so either may be absent without
                        // affecting the other.
                        if (ExistTable("Table_SPT941_20_Present_Day"))
                        {
                            UpdateColumn("Table_SPT941_20_Present_Day", "Time_к", DBColumnType.DateTime, true);
                        }
                    }
                }
            }
        }
    }
}
