/*
 * Update helper for the 1.33 line that passes 1.33.5 to its base class; its WorkStep changes
 * nothing for any step, since region 1.33.0–1.33.5 is empty.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Update
{
    public class DbUpdateHelper_1_33
        : DbUpdateHelper
    {
        /// <summary>
        /// Применение обновлений
        /// </summary>
        public DbUpdateHelper_1_33(SyncBase syncBase, SyncWorkInfo syncInfo)
            : base(syncBase, syncInfo, new Version(1, 33, 5))
        {

        }

        public override void WorkStep(SyncOperationStepEnum step)
        {
            #region 1.33.0--1.33.5
            #endregion
        }
    }
}
