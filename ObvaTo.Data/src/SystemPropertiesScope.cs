/*
 * Binds the generic properties scope to DbSystemProperty rows, supplying how rows are read from
 * and created in an XPO session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemPropertiesScope : PropertiesScope
    {
        #region Constants

        public const string ReportProperties = "ReportProperties";
        public const string PrefixView = "View";

        #endregion Constants

        #region Ctor

        public SystemPropertiesScope(string scope, bool removeNotExistProperties = false) : base(scope, removeNotExistProperties) { }

        #endregion Ctor

        #region Methods Impl

        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // A non-blank Scope is a plain prefix match on Name, so "View.Web" also matches any
            // longer name starting with those characters; a blank Scope loads every system
            // property. The first ToList runs the query, and OfType then filters in memory.
            if (!StringHelper.IsNullOrWhiteSpace(Scope))
                return session.Query<DbSystemProperty>().Where(c => c.Name.StartsWith(Scope)).ToList().OfType<IBaseProperty>().ToList();
            return session.Query<DbSystemProperty>().ToList().OfType<IBaseProperty>().ToList();
        }

        /// <summary>
        /// Gives the base class a new row attached to the given session.
        /// </summary>
        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            return new DbSystemProperty(session);
        }

        #endregion Methods Impl
    }
}
