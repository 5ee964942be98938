/*
 * Wraps a table description together with an optional span that overrides the table's own span.
 */
using System;

namespace ObvaTo.Data
{
    public class TableInfoBag
    {
        private ArchiveTimeSpan usedSpan;

        public TableInfo TableInfo { get; private set; }
        public ArchiveTimeSpan UsedSpan 
        {
            get
            {
                // Empty means no override: passing Empty or nothing to the constructor makes this
                // fall back to TableInfo.Span, and to Empty when there is no TableInfo.
                if (this.usedSpan != ArchiveTimeSpan.Empty)
                    return this.usedSpan;
                else if (this.TableInfo != null)
                    return this.TableInfo.Span;
                else
                    return ArchiveTimeSpan.Empty;
            }
            private set
            {
                this.usedSpan = value;
            }
        }

        public TableInfoBag(TableInfo tableInfo, ArchiveTimeSpan? usedSpan = default)
        {
            this.TableInfo = tableInfo;
            if (usedSpan.HasValue)
                this.UsedSpan = usedSpan.Value;
        }
    }
}
