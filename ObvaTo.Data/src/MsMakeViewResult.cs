/*
 * Holds a list of archive measure scheme rows plus separate start and end rows, which only code in
 * the same assembly can assign.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MsMakeViewResult
    {
        public List<DbArchiveMeasureScheme> Rows { get; private set; }

        public DbArchiveMeasureScheme RowStart { get; internal set; }

        public DbArchiveMeasureScheme RowEnd { get; internal set; }

        public MsMakeViewResult()
        {
            Rows = new List<DbArchiveMeasureScheme>();
        }
    }
}
