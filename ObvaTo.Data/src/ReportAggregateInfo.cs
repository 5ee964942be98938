/*
 * Plain data holders for report aggregation: a used archive span, plus field entries that pair a
 * source XPO member and target index with an aggregate type and optional first and last offsets.
 */
namespace ObvaTo.Data {
    using System;
    using System.Collections.Generic;
    using DevExpress.Xpo.Metadata;

    public class ReportAggregateInfo {
        public ArchiveTimeSpan UsedSpan;
        public List<ReportAggregateFieldInfo> Fields = new List<ReportAggregateFieldInfo>();
    }

    public class ReportAggregateFieldInfo {
        public int TargetIndex;
        public XPMemberInfo SourceMember;
        public TimeSpan? First;
        public TimeSpan? Last;
        public ReportFieldAggregateTypeEnum AggregateType;
    }
}
