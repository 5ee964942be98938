/*
 * Brings a database to schema version 1.14 during the AfterRemoveTriggersAndKeys phase. It first
 * asks CreateRowVersionIfNeed for a RowVersion column on three older tables, passing the open data
 * layer each time. It then creates UserEquip and UserProperty when they are absent, each described
 * as a DBTable with a key, an identity Id column, link columns and RowVersion before CreateTable
 * runs. The table blocks are guarded by ExistTable, so a rerun does not create them twice.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    /// <summary>
    /// Upgrade step for schema version 1.14: ensures RowVersion columns and adds user link tables.
    /// </summary>
    public class DbUpdateHelper_1_14 : DbUpdateHelper
    {
        /// <summary>
        /// Passes version 1.14 to the base class as the version this step targets.
        /// </summary>
        public DbUpdateHelper_1_14(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 14))
        {
        }

        /// <summary>
        /// Every phase opens and disposes a data layer and a session; only
        /// AfterRemoveTriggersAndKeys changes the schema.
        /// </summary>
        public override void WorkStep(SyncOperationStepEnum step)
        {
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            {
                using (var session = new Session(dataLayer))
                {
                    if (step == SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    {
                        // RowVersion is added to these older tables only if missing; tables
                        // created by the earlier steps already declare it.
                        CreateRowVersionIfNeed("SystemNode", dataLayer);

                        // The three calls are independent, so their order only decides which table
                        // is handled first.
                        CreateRowVersionIfNeed("GroupConnection", dataLayer);

                        CreateRowVersionIfNeed("EquipTypeParam", dataLayer);

                        //docu1. Добавить все недостающие таблицы в БД, в т.ч. UserEquip, UserProperty
                        if (!ExistTable("UserEquip"))
                        {
                            var tableId = new DBTable("UserEquip");
                            AddPrimaryKey(tableId, "Id");

                            AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                            // UserEquip pairs a UserId with an EquipId, one row per link, and no
                            // unique constraint on the pair is declared here.
                            AddColumn(tableId, "UserId", DBColumnType.Int32);
                            AddColumn(tableId, "EquipId", DBColumnType.Int32);

                            AddColumn(tableId, "RowVersion", DBColumnType.Int32);

                            CreateTable(tableId);
                        }

                        if (!ExistTable("UserProperty"))
                        {
                            var tableId = new DBTable("UserProperty");
                            AddPrimaryKey(tableId, "Id");

                            AddColumn(tableId, "Id", DBColumnType.Int32, false, 0, true);
                            AddColumn(tableId, "UserId", DBColumnType.Int32);
                            // Name is capped at 50 while Value gets no size, the same layout as
                            // MeasureSchemeProperty and GroupConnectionProperty in the other
                            // steps.
                            AddColumn(tableId, "Name", DBColumnType.String, false, 50);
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
