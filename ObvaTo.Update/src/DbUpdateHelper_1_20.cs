/*
 * Applies schema changes for databases older than 1.20.4, and only at the
 * AfterRemoveTriggersAndKeys step. It updates columns on EquipTypeParam and SetParam when the old
 * version is below 1.20.1, and the Value column of MeasureSchemeCustomProperty when it is below
 * 1.20.4.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;

// ReSharper disable once CheckNamespace
namespace ObvaTo.Update
{
  public class DbUpdateHelper_1_20 : DbUpdateHelper
  {
    #region public DbUpdateHelper_1_20(...)

    public DbUpdateHelper_1_20(SyncBase syncBase, SyncWorkInfo syncInfo)
    : base(syncBase, syncInfo, new Version(1, 20, 4))
    {
    }

    #endregion

    #region IDbUpdateHelper implements

    #region public override void WorkStep(SyncOperationStepEnum step)

    public override void WorkStep(SyncOperationStepEnum step)
    {
      // The data layer and session are opened before the step check, so every call opens and
      // disposes them even when the step changes nothing.
      using (var db = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
      using (new Session(db))
      {
        if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys) return;

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 20, 1)) == -1)
        {
          UpdateColumn("EquipTypeParam", "MeasureUnitGroup", DBColumnType.Int32, true, 0);
          UpdateColumn("SetParam", "MeasureUnit", DBColumnType.Int32, true, 0);
          UpdateColumn("SetParam", "DataType", DBColumnType.Int32, true, 0);
        }

        if (VspCommonHelper.VspCompareTo(SyncInfo.Args.DBVersionOld, new Version(1, 20, 4)) == -1)
        {
          UpdateColumn("MeasureSchemeCustomProperty", "Value", DBColumnType.String, true, 0);
        }
      }
    }

    #endregion

    #endregion
  }
}
