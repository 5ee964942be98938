/*
 * At the step after triggers and keys are removed, applies UpdateColumnWithDefValue to the IsIn
 * and IsOut flags of SchemeChannel with false as the default. It then passes a fixed grid of
 * column names to UpdateColumn in two monthly tables, skipping either table if it is absent. Every
 * column in the grid is a nullable Double except Time_5, a nullable DateTime.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using System;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_09 : DbUpdateHelper
    {
        public DbUpdateHelper_1_09(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 9))
        {
        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            using (var layer = VspSimpleDataLayer.CreateSchemaAlreadyExists(new ReflectionDictionary(), SyncInfo.Provider))
            using (var session = new Session(layer))
            {
                if (step != SyncOperationStepEnum.AfterRemoveTriggersAndKeys)
                    return;
                // Unlike UpdateColumn, these calls also receive the layer and false as the default
                // value for the non-nullable flags.
                UpdateColumnWithDefValue("SchemeChannel", "IsIn", DBColumnType.Boolean, false, 0, layer, false);
                UpdateColumnWithDefValue("SchemeChannel", "IsOut", DBColumnType.Boolean, false, 0, layer, false);
                string[] table024MTableNames = {"Table_TSRV_024M_Natural_Month", "Table_TSRV_024M_Present_Month"};
                foreach (string tableName in table024MTableNames)
                {
                    if (ExistTable(tableName))
                    {
                        UpdateColumn(tableName, "Time_5", DBColumnType.DateTime, true, 0);
                        // Per table: Time_5 plus, for each of 3 circ values, 8 columns and 4 pipes
                        // times 4 columns, giving 1 + 3 × (8 + 16) = 73 calls.
                        for (int circ = 1; circ <= 3; circ++)
                        {
                            UpdateColumn(tableName, $"Tнар{circ}_итог", DBColumnType.Double, true, 0);
                            UpdateColumn(tableName, $"Tнар{circ}_итог_Total", DBColumnType.Double, true, 0);
                            UpdateColumn(tableName, $"Tдат{circ}_итог", DBColumnType.Double, true, 0);
                            UpdateColumn(tableName, $"Tдат{circ}_итог_Total", DBColumnType.Double, true, 0);
                            UpdateColumn(tableName, $"TНС{circ}_итог", DBColumnType.Double, true, 0);
                            UpdateColumn(tableName, $"TНС{circ}_итог_Total", DBColumnType.Double, true, 0);
                            UpdateColumn(tableName, $"Tпит{circ}_итог", DBColumnType.Double, true, 0);
                            UpdateColumn(tableName, $"Tпит{circ}_итог_Total", DBColumnType.Double, true, 0);
                            for (int pipe = 1; pipe <= 4; pipe++)
                            {
                                // The names join circ and pipe with no separator, so circ 2 and
                                // pipe 3 give M23_итог. The names stay unique only because both
                                // counters stay below 10.
                                UpdateColumn(tableName, $"M{circ}{pipe}_итог", DBColumnType.Double, true, 0);
                                UpdateColumn(tableName, $"M{circ}{pipe}_итог_Total", DBColumnType.Double, true, 0);
                                UpdateColumn(tableName, $"V{circ}{pipe}_итог", DBColumnType.Double, true, 0);
                                UpdateColumn(tableName, $"V{circ}{pipe}_итог_Total", DBColumnType.Double, true, 0);
                            }
                        }
                    }
                }
            }
        }
    }
}
