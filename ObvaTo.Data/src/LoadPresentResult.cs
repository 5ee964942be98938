/*
 * Wraps a list of DbBaseArchivePresent rows in a read-only view. ReadOnlyCollection wraps the list
 * without copying it, so later changes to the passed list show through, and a null list throws.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using ObvaTo.Data.SpData;

namespace ObvaTo.Data
{
    public class LoadPresentResult
    {
        public LoadPresentResult(List<DbBaseArchivePresent> rowsPresent)
        {
            this.RowsPresent = new ReadOnlyCollection<DbBaseArchivePresent>(rowsPresent);
        }

        public ReadOnlyCollection<DbBaseArchivePresent> RowsPresent { get; private set; }
    }

}
