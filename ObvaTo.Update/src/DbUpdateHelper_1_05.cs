/*
 * Repeats the version 1.4 change to SystemMessageStatus.Data (nullable byte array, size 30) at the
 * step after triggers and keys are removed. Other steps return after only opening and closing the
 * data layer.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_05 : DbUpdateHelper
    {
        public DbUpdateHelper_1_05(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 5))
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            using (var layer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            using (var session = new Session(layer))
            {
                if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    return;
                UpdateColumn("SystemMessageStatus", "Data", DBColumnType.ByteArray, true, 30);
            }
        }
    }
}
