/*
 * Assigns a report to a measure scheme in table MeasureSchemeReport and stores the settings for
 * that pairing: a template name, an integer data source code, summer and winter flags and an
 * optional page orientation. Both references are listed as NotNull. No unique index is declared,
 * so the same scheme and report can appear in several rows, for example with different template
 * names or data sources.
 */
namespace ObvaTo.Data.SpDef {
    using DevExpress.Xpo;

    [DevExpress.Xpo.CustomAttribute("NotNull", @"MeasureSchemeId,ReportId")]
    [DevExpress.Xpo.PersistentAttribute("MeasureSchemeReport")]
    [System.Reflection.Obfuscation]
    public class DbMeasureSchemeReport : DevExpress.Xpo.XPLiteObject {
        private int fId;
        DbMeasureScheme fMeasureSchemeId;
        DbReport fReportId;
        string fReportTemplateName;
        int fDataSource;
        bool fIsWorkInSummer;
        bool fIsWorkInWinter;
        bool? fLandscape;
        public DbMeasureSchemeReport(DevExpress.Xpo.Session session)
            : base(session) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        [DevExpress.Xpo.KeyAttribute(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeReportReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue<DbMeasureScheme>("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeReportReferencesDbReport")]
        public DbReport ReportId {
            get { return fReportId; }
            set { SetPropertyValue<DbReport>("ReportId", ref fReportId, value); }
        }
        /// <summary>
        /// The template name is limited to 50 characters, the same limit as ReportTemplateName in
        /// DbReportFile.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(50)]
        public string ReportTemplateName {
            get { return fReportTemplateName; }
            set { SetPropertyValue<string>("ReportTemplateName", ref fReportTemplateName, value); }
        }
        /// <summary>
        /// This class gives the integer code no meaning; the column holds whatever value the caller
        /// stores.
        /// </summary>
        public int DataSource {
            get { return fDataSource; }
            set { SetPropertyValue<int>("DataSource", ref fDataSource, value); }
        }
        /// <summary>
        /// The two season flags are independent, so both, one or neither can be set.
        /// </summary>
        public bool IsWorkInSummer {
            get { return fIsWorkInSummer; }
            set { SetPropertyValue<bool>("IsWorkInSummer", ref fIsWorkInSummer, value); }
        }
        public bool IsWorkInWinter {
            get { return fIsWorkInWinter; }
            set { SetPropertyValue<bool>("IsWorkInWinter", ref fIsWorkInWinter, value); }
        }
        /// <summary>
        /// The value is nullable, so a row can leave the orientation unset, which is kept distinct
        /// from false.
        /// </summary>
        public bool? Landscape {
            get { return fLandscape; }
            set { SetPropertyValue<bool?>("Landscape", ref fLandscape, value); }
        }
    }

}
