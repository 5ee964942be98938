/*
 * Ties the generic property scope to one measure scheme list. It reads that list's
 * DbMeasureSchemeListProperty rows, filtered by a name prefix when one is given, and creates new
 * rows already pointing at the list.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MeasureSchemeListPropertiesScope : PropertiesScope
    {
        public DbMeasureSchemeList MeasureSchemeList { get; private set; }

        public MeasureSchemeListPropertiesScope(DbMeasureSchemeList dbMeasureSchemeList, string scope, bool removeNotExistProperties) :
            base(scope, removeNotExistProperties)
        {
            // The constructor refuses a null list, so every later query has a list to filter on.
            MeasureSchemeList = dbMeasureSchemeList ?? throw new ArgumentNullException(nameof(MeasureSchemeList));
        }

        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // A list not yet persisted in this session has no stored properties, so the query is
            // skipped and an empty list returned.
            if (session.IsNewObject(MeasureSchemeList)) return new List<IBaseProperty>();

            // With a non-blank scope, only names beginning with it are read, e.g.
            // "ReportProperties.Report.ReportType" for the report prefix. A blank scope reads all
            // of the list's properties.
            if (!StringHelper.IsNullOrWhiteSpace(Scope))
                return session.Query<DbMeasureSchemeListProperty>()
                    .Where(c => c.MeasureSchemeListId == MeasureSchemeList && c.Name.StartsWith(Scope))
                    .ToList().OfType<IBaseProperty>().ToList();

            return session.Query<DbMeasureSchemeListProperty>()
                .Where(c => c.MeasureSchemeListId == MeasureSchemeList)
                .ToList().OfType<IBaseProperty>().ToList();
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            return new DbMeasureSchemeListProperty(session) { MeasureSchemeListId = MeasureSchemeList };
        }
    }
}
