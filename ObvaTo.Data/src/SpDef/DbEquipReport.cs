/*
 * Maps an EquipReport row that assigns a DbReport to a DbEquip, with per-assignment settings: a
 * template name, an integer data source code, two season flags and a nullable Landscape flag. Both
 * ends are associations, so each row appears in the matching collections on DbEquip and DbReport.
 */
using DevExpress.Xpo;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("EquipReport")]
    [Custom("NotNull", "EquipId,ReportId")]
    public class DbEquipReport : XPLiteObject
    {
        public DbEquipReport(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue(nameof(Id), ref fId, value); }
        }

        DbEquip fEquipId;
        [Association("DbEquipReportReferencesDbEquip")]
        public DbEquip EquipId
        {
            get { return fEquipId; }
            set { SetPropertyValue(nameof(EquipId), ref fEquipId, value); }
        }

        DbReport fReportId;
        [Association("DbEquipReportReferencesDbReport")]
        public DbReport ReportId
        {
            get { return fReportId; }
            set { SetPropertyValue(nameof(ReportId), ref fReportId, value); }
        }

        string fReportTemplateName;
        /// <summary>
        /// The column holds at most 50 characters.
        /// </summary>
        [Size(50)]
        public string ReportTemplateName
        {
            get { return fReportTemplateName; }
            set { SetPropertyValue(nameof(ReportTemplateName), ref fReportTemplateName, value); }
        }

        int fDataSource;
        public int DataSource
        {
            get { return fDataSource; }
            set { SetPropertyValue(nameof(DataSource), ref fDataSource, value); }
        }

        /// <summary>
        /// AfterConstruction sets no defaults here, so both season flags start false on a new row.
        /// DbMeasureScheme, by contrast, starts its flags true.
        /// </summary>
        bool fIsWorkInSummer;
        public bool IsWorkInSummer
        {
            get { return fIsWorkInSummer; }
            set { SetPropertyValue(nameof(IsWorkInSummer), ref fIsWorkInSummer, value); }
        }

        bool fIsWorkInWinter;
        public bool IsWorkInWinter
        {
            get { return fIsWorkInWinter; }
            set { SetPropertyValue(nameof(IsWorkInWinter), ref fIsWorkInWinter, value); }
        }

        /// <summary>
        /// Nullable, so a row can store no choice at all, which is distinct from both true and
        /// false.
        /// </summary>
        bool? fLandscape;
        public bool? Landscape
        {
            get { return fLandscape; }
            set { SetPropertyValue(nameof(Landscape), ref fLandscape, value); }
        }
    }
}
