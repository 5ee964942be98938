/*
 * Reworks the Report table at the step after triggers and keys are removed: its rows are deleted,
 * four columns are dropped, five are added through CreateColumnIfNeed, and row-version columns are
 * ensured on Report, EquipAssign and EquipSetting. Any other step returns at once, though the data
 * layer and session are still opened and disposed.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_03 : DbUpdateHelper
    {
        public DbUpdateHelper_1_03(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 3))
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            ReflectionDictionary dictionary = new ReflectionDictionary();
            using (var layer = VspSimpleDataLayer.CreateSchemaAlreadyExists(dictionary, SyncInfo.Provider))
            using (var session = new Session(layer))
            {
                if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    return;
                // The class info is built in the same dictionary the layer was created with.
                // Delete with null criteria then removes the Report rows, so the non-nullable
                // columns added below meet an empty table.
                var classInfo = dictionary.CreateXPClassInfoByTableAlwaysCreateNew(SyncInfo.ExistDbTables["Report"]);
                session.Delete(classInfo, null);
                DropColumn("Report", "ReportFileName");
                DropColumn("Report", "ObjectType");
                DropColumn("Report", "ReportType");
                DropColumn("Report", "System");
                CreateColumnIfNeed("Report", "IsSystem", DBColumnType.Boolean, false, 0, null, null);
                CreateColumnIfNeed("Report", "DataSource", DBColumnType.Int32, false, 0, null, null);
                CreateColumnIfNeed("Report", "Crc", DBColumnType.Int32, false, 0, null, null);
                // 36 is the length of a GUID in its hyphenated text form.
                CreateColumnIfNeed("Report", "Guid", DBColumnType.String, false, 36, null, null);
                CreateColumnIfNeed("Report", "Template", DBColumnType.ByteArray, false, 0, null, null);
                CreateRowVersionIfNeed("Report", layer);
                CreateRowVersionIfNeed("EquipAssign", layer);
                CreateRowVersionIfNeed("EquipSetting", layer);
            }
        }
    }
}
