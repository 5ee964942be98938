/*
 * Version 1.27 helper that passes 1.27.1 to the base and does nothing in any sync step.
 */
using System;

using ObvaTo.Data;

namespace ObvaTo.Update {
    public class DbUpdateHelper_1_27 : DbUpdateHelper {
        public DbUpdateHelper_1_27( SyncBase syncBase, SyncWorkInfo syncInfo )
            : base( syncBase, syncInfo, new Version( 1, 27, 1 ) ) { }
        public override void WorkStep( SyncOperationStepEnum step ) {
        }
    }
}
