/*
 * Ties the generic property scope to one measure scheme group. It loads that group's
 * DbMeasureSchemeGroupProperty rows, optionally narrowed by a name prefix, and creates new rows
 * that are already linked to the group.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MeasureSchemeGroupPropertiesScope : PropertiesScope
    {
        public DbMeasureSchemeGroup MeasureSchemeGroup { get; private set; }

        public MeasureSchemeGroupPropertiesScope(DbMeasureSchemeGroup dbMeasureSchemeGroup, string scope, bool removeNotExistProperties) :
            base(scope, removeNotExistProperties)
        {
            // A null group is rejected at construction, so the queries below can rely on
            // MeasureSchemeGroup.
            MeasureSchemeGroup = dbMeasureSchemeGroup ?? throw new ArgumentNullException(nameof(MeasureSchemeGroup));
        }

        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // An object not yet saved in this session can have no stored rows, so an empty list is
            // returned without querying.
            if (session.IsNewObject(MeasureSchemeGroup)) return new List<IBaseProperty>();

            // Scope is matched as a name prefix: "ReportProperties.Report" matches
            // "ReportProperties.Report.ReportType". A blank scope loads every property of the
            // group.
            if (!StringHelper.IsNullOrWhiteSpace(Scope))
                return session.Query<DbMeasureSchemeGroupProperty>()
                    .Where(c => c.MeasureSchemeGroupId == MeasureSchemeGroup && c.Name.StartsWith(Scope))
                    .ToList().OfType<IBaseProperty>().ToList();

            return session.Query<DbMeasureSchemeGroupProperty>()
                .Where(c => c.MeasureSchemeGroupId == MeasureSchemeGroup)
                .ToList().OfType<IBaseProperty>().ToList();
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            return new DbMeasureSchemeGroupProperty(session) { MeasureSchemeGroupId = MeasureSchemeGroup };
        }
    }
}
