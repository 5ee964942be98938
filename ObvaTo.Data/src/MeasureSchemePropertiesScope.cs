/*
 * Base scope for properties stored as DbMeasureSchemeProperty rows of one measure scheme. It
 * fetches the rows whose names start with the scope, or all of the scheme's rows when the scope is
 * blank. It also creates new rows already bound to the scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class MeasureSchemePropertiesScope : PropertiesScope
    {
        public DbMeasureScheme MeasureScheme { get; private set; }

        public MeasureSchemePropertiesScope(DbMeasureScheme measureScheme, string scope, bool removeNotExistProperties)
            : base(scope, removeNotExistProperties)
        {
            // A null scheme is rejected here, because every query and every new row depends on it.
            if (measureScheme == null)
                throw new ArgumentNullException("measureScheme");

            MeasureScheme = measureScheme;
        }

        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // A scheme that is still new in this session returns an empty list without sending a
            // query.
            if (session.IsNewObject(MeasureScheme))
                return new List<IBaseProperty>();

            if (!StringHelper.IsNullOrWhiteSpace(Scope))
                return session.Query<DbMeasureSchemeProperty>().Where(c => c.MeasureSchemeId == MeasureScheme && c.Name.StartsWith(Scope))
                    .ToList().OfType<IBaseProperty>().ToList();
            else
                return session.Query<DbMeasureSchemeProperty>().Where(c => c.MeasureSchemeId == MeasureScheme)
                    .ToList().OfType<IBaseProperty>().ToList();
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            return new DbMeasureSchemeProperty(session)
            {
                MeasureSchemeId = MeasureScheme
            };
        }
    }
}
