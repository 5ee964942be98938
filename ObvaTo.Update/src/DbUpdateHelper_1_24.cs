/*
 * Brings a database up to schema 1.24.6 during the AfterRemoveTriggersAndKeys stage by adding
 * report task tables, their link tables and new ReportTask columns. The work is split into patch
 * blocks, each gated on the old database version from SyncInfo.Args, so a database already on a
 * later patch skips the earlier blocks. Tables are built in memory with AddPrimaryKey and
 * AddColumn, then written with CreateTable only when ExistTable reports them missing. Column
 * changes that fill existing rows with a default, and the RowVersion additions, receive the data
 * layer opened at the start of WorkStep.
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
    /// Helper для обновления БД 1.23 -> 1.24
    /// </summary>
    public class DbUpdateHelper_1_24 : DbUpdateHelper
    {
        /// <summary>
        /// Pins this helper to 1.24.6, which is the last patch block below.
        /// </summary>
        public DbUpdateHelper_1_24(SyncBase syncBase, SyncWorkInfo syncInfo) : base(syncBase, syncInfo,
            new Version(1, 24,
                6)) //Можно использовать SyncTable.GetActualVersion() - будет последняя версия, для кот. есть Helper. Здесь нужна конкретная - для кот. пишется этот Helper
        {
        }

        /// <summary>
        /// The blocks below run from the oldest patch to the newest; each one applies only when the
        /// old version is below its patch, so a database picks up at the first patch it lacks. A
        /// database at 1.24.3, for example, runs the 1.24.4, 1.24.5 and 1.24.6 blocks.
        /// </summary>
        public override void WorkStep(SyncOperationStepEnum step)
        {
            var xpoDictionary = new ReflectionDictionary(); //чтобы не искать в текущей сборке
            // The data layer is opened for every stage, even ones with no case below, and disposed
            // when the stage ends; CreateRowVersionIfNeed and UpdateColumnWithDefValue receive it
            // further down.
            using (var dataLayer = VspSimpleDataLayer.CreateSchemaAlreadyExists(xpoDictionary, SyncInfo.Provider))
            using (new Session(dataLayer))
            {
                // Only AfterRemoveTriggersAndKeys has a case, so Prepare and any other stage pass
                // through without touching the schema.
                switch (step)
                {
                    // All six patch blocks run inside this one stage, in order from 1.24.1 to
                    // 1.24.6; the 1.24.3 and later blocks alter ReportTask, which the first block
                    // creates, so that order must stay.
                    case SyncOperationStepEnum.AfterRemoveTriggersAndKeys:


                        //обновление до 1.24.0
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 24, 1)) == -1)
                        {
                            //добавил ReportTask
                            if (!ExistTable("ReportTask")) //Values = Values

                            {
                                // This block's gate compares against 1.24.1, so a database at
                                // 1.24.0 enters it too; the ExistTable checks then skip any table
                                // it already has.
                                var table = new DBTable("ReportTask");
                                AddPrimaryKey(table, "Id");
                                // The last argument true makes Id the identity column, so new
                                // ReportTask rows get their Id from the database.
                                AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(table, "Name", DBColumnType.String, false, 50, false);

                                AddColumn(table, "Active", DBColumnType.Boolean, false, 0, false);
                                AddColumn(table, "TimeStart", DBColumnType.DateTime, false, 0, false);
                                AddColumn(table, "TimeEnd", DBColumnType.DateTime, true, 0, false);
                                AddColumn(table, "DataSource", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "PeriodType", DBColumnType.Int32, false, 0, false);
                                // PeriodTimeSpan holds at most 8 characters, for example
                                // "01:30:00".
                                AddColumn(table, "PeriodTimeSpan", DBColumnType.String, true, 8,
                                    false);
                                // PeriodDay and PeriodMonth, like TimeEnd and PeriodTimeSpan, may
                                // be null; every other ReportTask column is required.
                                AddColumn(table, "PeriodDay", DBColumnType.Int32, true, 0, false);
                                AddColumn(table, "PeriodMonth", DBColumnType.Int32, true, 0, false);
                                AddColumn(table, "TimeType", DBColumnType.Int32, false, 0, false);
                                // ReportTask gets RowVersion at creation, unlike the two link
                                // tables below, which only receive it in the 1.24.2 block.
                                AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                // SourceEquip, SourceMeasureScheme, AddEmptyRows, MeasureUnits and
                                // Seasons are not part of this definition; the later patch blocks
                                // add them.
                                CreateTable(table);
                            }

                            //добавил ReportTaskEquip
                            if (!ExistTable("ReportTaskEquip")) //Values = Values

                            {
                                var table = new DBTable("ReportTaskEquip");
                                AddPrimaryKey(table, "Id");
                                AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                // Both ids are required, and no foreign key is declared in this
                                // definition.
                                AddColumn(table, "ReportTaskId", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "EquipId", DBColumnType.Int32, false, 0, false);
                                CreateTable(table);
                            }

                            //добавил ReportTaskMeasureScheme
                            if (!ExistTable("ReportTaskMeasureScheme")) //Values = Values

                            {
                                var table = new DBTable("ReportTaskMeasureScheme");
                                AddPrimaryKey(table, "Id");
                                AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(table, "ReportTaskId", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "MeasureSchemeId", DBColumnType.Int32, false, 0, false);
                                CreateTable(table);
                            }
                        }

                        //обновление до 1.24.2
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 24, 2)) == -1)
                        {
                            // These link tables were created without RowVersion in 1.24.0, so it
                            // is added afterwards.
                            CreateRowVersionIfNeed("ReportTaskEquip", dataLayer);
                            CreateRowVersionIfNeed("ReportTaskMeasureScheme", dataLayer);

                            // Unlike ReportTaskEquip, these list link tables are created with
                            // RowVersion from the start, so they need no later
                            // CreateRowVersionIfNeed call.
                            if (!ExistTable("ReportTaskEquipList")) //Values = Values
                            {
                                var table = new DBTable("ReportTaskEquipList");

                                AddPrimaryKey(table, "Id");
                                AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(table, "ReportTaskId", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "EquipListId", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                CreateTable(table);
                            }

                            if (!ExistTable("ReportTaskMeasureSchemeList")) //Values = Values
                            {
                                var table = new DBTable("ReportTaskMeasureSchemeList");
                                AddPrimaryKey(table, "Id");
                                AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                AddColumn(table, "ReportTaskId", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "MeasureSchemeListId", DBColumnType.Int32, false, 0,
                                    false);
                                AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                CreateTable(table);
                            }
                        }

                        //обновление до 1.24.3
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 24, 3)) == -1)
                        {
                            // Existing ReportTask rows get 1 in the new non-nullable source
                            // columns.
                            UpdateColumnWithDefValue("ReportTask", "SourceEquip", DBColumnType.Int32, false, 0,
                                dataLayer, 1); //Values = Values
                            // A database that ran the first block in this same pass has an empty
                            // ReportTask, so the default 1 only reaches tasks written under 1.24.1
                            // or 1.24.2, the versions that enter this block with rows present.
                            UpdateColumnWithDefValue("ReportTask", "SourceMeasureScheme", DBColumnType.Int32,
                                false, 0, dataLayer, 1); //Values = Values
                        }

                        //обновление до 1.24.4
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 24, 4)) == -1)
                        {
                            // Existing tasks get false for AddEmptyRows.
                            UpdateColumnWithDefValue("ReportTask", "AddEmptyRows", DBColumnType.Boolean, false, 0,
                                dataLayer, false);
                            // MeasureUnits is nullable, so unlike AddEmptyRows it is passed no
                            // default value and no data layer.
                            UpdateColumn("ReportTask", "MeasureUnits", DBColumnType.String, true, 0);
                        }

                        //обновление до 1.24.5
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 24, 5)) == -1)
                        {
                            // The ExistTable check guards ReportFile as well, so running this
                            // block again leaves an existing table untouched.
                            if (!ExistTable("ReportFile"))
                            {
                                var table = new DBTable("ReportFile");
                                AddPrimaryKey(table, "Id");
                                AddColumn(table, "Id", DBColumnType.Int32, false, 0, true);
                                // ReportId is required, while MeasureSchemeId and EquipId are
                                // nullable, so a file row may refer to either one, both or
                                // neither.
                                AddColumn(table, "ReportId", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "ReportTemplateName", DBColumnType.String, true, 50, false);
                                AddColumn(table, "Error", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "DataSource", DBColumnType.Int32, false, 0, false);
                                AddColumn(table, "TimeStart", DBColumnType.DateTime, false, 0, false);
                                AddColumn(table, "TimeEnd", DBColumnType.DateTime, false, 0, false);
                                AddColumn(table, "MeasureSchemeId", DBColumnType.Int32, true, 0,
                                    false);
                                AddColumn(table, "EquipId", DBColumnType.Int32, true, 0, false);
                                AddColumn(table, "FileFormat", DBColumnType.Int32, false, 0, false);
                                // FilePath and Data are both nullable; no rule in this definition
                                // makes a row hold one of them.
                                AddColumn(table, "FilePath", DBColumnType.String, true, 0, false);
                                AddColumn(table, "Data", DBColumnType.ByteArray, true, 0, false);
                                AddColumn(table, "RowVersion", DBColumnType.Int32, false, 0, false);
                                CreateTable(table);
                            }
                        }

                        //обновление до 1.24.6
                        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 24, 6)) == -1)
                            UpdateColumnWithDefValue("ReportTask", "Seasons", DBColumnType.Int32, false, 0, dataLayer,
                                1); //Values = Values

                        // A database already at 1.24.6 fails every gate above, so for it this
                        // stage only opens and closes the data layer.
                        break;
                }
            }
        }
    }
}
