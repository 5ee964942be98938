/*
 * Update helper for the 1.34 line that passes 1.34.3 to its base class; its WorkStep changes
 * nothing for any step, since region 1.34.0–1.34.3 is empty.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_34
        : DbUpdateHelper
    {
        /// <summary>
        /// Применение обновлений
        /// </summary>
        public DbUpdateHelper_1_34(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 34, 3))
        {

        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            #region 1.34.0--1.34.3
            #endregion
            
        }
    }
}
