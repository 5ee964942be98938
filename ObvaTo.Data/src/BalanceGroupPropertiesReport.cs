/*
 * Holds one balance group's report type as a nullable integer, stored under the key
 * "ReportProperties.Report.ReportType" in the group's property dictionary. The constructor is
 * private, so instances come only from FromDb, which loads from a session, or FromScope, which
 * copies from another scope of the same group. The base class moves the value in and out of the
 * dictionary through OnLoad and OnSave.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class BalanceGroupPropertiesReport : BalanceGroupPropertiesScope
    {
        #region FIELDS
        public const string Prefix = "ReportProperties.Report";

        public Nullable<int> ReportId { get; set; }
        #endregion FIELDS

        #region CONTRUCTORS
        BalanceGroupPropertiesReport(DbBalanceGroup dbBalanceGroup)
            : base(dbBalanceGroup, Prefix, true)
        {
        }
        #endregion CONTRUCTORS

        #region METHODS
        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // A missing or blank entry leaves ReportId null. Text that is not a whole number makes
            // int.Parse throw.
            if (properties.TryGetValue(Prefix + ".ReportType", out string value) && !value.IsNullOrWhiteSpace())
                ReportId = int.Parse(value);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is not cleared first. A null ReportId therefore writes nothing and
            // leaves whatever the dictionary already holds for that key.
            if (ReportId != null)
                properties[Prefix + ".ReportType"] = ReportId.ToString();
            return true;
        }

        public static BalanceGroupPropertiesReport FromDb(Session session, DbBalanceGroup dbBalanceGroup)
        {
            var typedPropertiesScope = new BalanceGroupPropertiesReport(dbBalanceGroup);
            typedPropertiesScope.Load(session);
            return typedPropertiesScope;
        }

        public static BalanceGroupPropertiesReport FromScope(BalanceGroupPropertiesScope typedPropertiesScope)
        {
            var typedPropertiesScopeNew = new BalanceGroupPropertiesReport(typedPropertiesScope.BalanceGroup);
            typedPropertiesScopeNew.Load(typedPropertiesScope);
            return typedPropertiesScopeNew;
        }
        #endregion METHODS
    }
}
