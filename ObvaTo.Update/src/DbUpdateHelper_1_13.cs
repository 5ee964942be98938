/*
 * Schema step for database version 1.13, run only at the AfterRemoveTriggersAndKeys step. It
 * renames the misspelled SipAccount column created by the 1.11 step and replaces
 * MeasureSchemeParam.MeasureParam with two string columns. It also drops
 * GroupConnection.RedirectEndpointId and creates the GroupConnectionProperty table when it does
 * not exist.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_13 : DbUpdateHelper
    {
        /// <summary>
        /// Ties this helper to version 1.13 through the base constructor.
        /// </summary>
        public DbUpdateHelper_1_13(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 13))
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
                        //docu1. В таблице SipAccount переименовать поле RegistarServer на RegistrarServer
                        RenameColumn("SipAccount", "RegistarServer", "RegistrarServer");

                        //docu1. В таблице MeasureSchemeParam удалить поле MeasureParam и добавить 
                        //docu1. вместо него 2 поля ArchiveMeasureParam, CurrentMeasureParam тип String
                        DropColumn("MeasureSchemeParam", "MeasureParam");

                        // MeasureParam is dropped before its two replacements are added, and this
                        // method copies no values from it beforehand, so its content is not
                        // carried into ArchiveMeasureParam or CurrentMeasureParam.
                        UpdateColumn("MeasureSchemeParam", "ArchiveMeasureParam", DBColumnType.String, true, 50);

                        UpdateColumn("MeasureSchemeParam", "CurrentMeasureParam", DBColumnType.String, true, 50);

                        //docu1. В таблице GroupConnection удалить поле RedirectEndpointId
                        DropColumn("GroupConnection", "RedirectEndpointId");

                        //docu1. Добавить таблицу GroupConnectionProperty
                        if (!ExistTable("GroupConnectionProperty"))
                        {
                            // Created only when absent, so rerunning leaves an existing table as
                            // it is.
                            var tableId = new DBTable("GroupConnectionProperty");
                            AddPrimaryKey(tableId, "Id");

                            // Id gets the same primary-key setup and arguments as the 1.11 tables.
                            AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(tableId, "GroupConnectionId", DBColumnType.Int32);
                            AddColumn(tableId, "Name", DBColumnType.String, false, 50);
                            // Value is the one string column added without a size, unlike Name,
                            // which is limited to 50.
                            AddColumn(tableId, "Value", DBColumnType.String);

                            AddColumn(tableId, "RowVersion", DBColumnType.Int32);

                            CreateTable(tableId);
                        }
                    }
                }
            }
        }
    }
}
