/*
 * Brings a database to schema version 1.12 by creating the MeasureSchemeProperty and
 * RedirectEndpoint tables when they are absent and by ensuring a RedirectEndpointId column on
 * GroupConnection. WorkStep opens a data layer over the existing schema and a session in every
 * phase, but only the AfterRemoveTriggersAndKeys phase changes anything. Each new table is first
 * described as a DBTable, with its key, an identity Id column, the other columns and RowVersion,
 * and is then passed to CreateTable. Because each table is guarded by ExistTable, a rerun leaves
 * tables that already exist as they are.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;
using DevExpress.Xpo.DB;

namespace ObvaTo.Update
{
    /// <summary>
    /// Upgrade step for schema version 1.12: adds property and redirect tables and a
    /// GroupConnection link column.
    /// </summary>
    public class DbUpdateHelper_1_12 : DbUpdateHelper
    {
        /// <summary>
        /// The Version handed to the base constructor is 1.12, the schema version this step raises
        /// the database to.
        /// </summary>
        public DbUpdateHelper_1_12(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 12))
        {
        }

        /// <summary>
        /// Changes apply only in the AfterRemoveTriggersAndKeys phase.
        /// </summary>
        public override void WorkStep(SyncOperationStepEnum step)
        {
            // A new ReflectionDictionary is passed in, and the data layer is opened over tables
            // that already exist.
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            {
                using (var session = new Session(dataLayer))
                {
                    if (step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    {
                        //docu1. Добавить таблицу MeasureSchemeProperty
                        if (!ExistTable("MeasureSchemeProperty"))
                        {
                            var tableId = new DBTable("MeasureSchemeProperty");
                            AddPrimaryKey(tableId, "Id");

                            AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(tableId, "MeasureSchemeId", DBColumnType.Int32);
                            // The 50 passed for Name is its size; Value below gets none.
                            AddColumn(tableId, "Name", DBColumnType.String, false, 50);
                            // Value has no size, so it takes the provider's default string length.
                            AddColumn(tableId, "Value", DBColumnType.String);

                            AddColumn(tableId, "RowVersion", DBColumnType.Int32);

                            CreateTable(tableId);
                        }
                        //docu1. Добавить таблицу RedirectEndpoint
                        if (!ExistTable("RedirectEndpoint"))
                        {
                            var tableId = new DBTable("RedirectEndpoint");
                            AddPrimaryKey(tableId, "Id");

                            AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(tableId, "SystemNodeId", DBColumnType.Int32);
                            AddColumn(tableId, "Name", DBColumnType.String, false, 80);

                            AddColumn(tableId, "Host", DBColumnType.String, false, 80);
                            // Host and Port are kept as two separate columns, a string of size 80
                            // and an Int32.
                            AddColumn(tableId, "Port", DBColumnType.Int32);

                            AddColumn(tableId, "RowVersion", DBColumnType.Int32);

                            CreateTable(tableId);
                        }
                        //docu1. В таблицу GroupConnection добавляем поле RedirectEndpointId
                        UpdateColumn("GroupConnection", "RedirectEndpointId", DBColumnType.Int32, true);
                    }
                }
            }
        }
    }
}
