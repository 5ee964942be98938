/*
 * Maps an outside-temperature series to the TemperatureOutside table. Each record is named, can
 * point to the measure scheme it is taken from, keeps an optional calculated value and owns
 * time-stamped readings. The three collections are the many sides of associations whose other ends
 * are in DbTemperatureOutsideValue, DbMeasureScheme and DbDispatcherGraphValue. XPO keeps each
 * collection in step with the matching reference, so setting that reference on a child makes it
 * appear here. Unlike the user link tables, it names no RowVersion field, and XPLiteObject does
 * not lock optimistically by default.
 */
using DevExpress.Xpo;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("TemperatureOutside")]
    [Custom("NotNull", "Name")]
    public class DbTemperatureOutside : XPLiteObject
    {
        private int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        private string fName;
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }

        /// <summary>
        /// This source reference uses a different association from the one behind MeasureSchemes. A
        /// scheme can therefore be the source without being in that list, and the reverse.
        /// </summary>
        private DbMeasureScheme fSourceMeasureSchemeId;
        [Association(@"DbTemperatureOutsideReferencesDbMeasureScheme")]
        public DbMeasureScheme SourceMeasureSchemeId
        {
            get { return fSourceMeasureSchemeId; }
            set { SetPropertyValue("SourceMeasureSchemeId", ref fSourceMeasureSchemeId, value); }
        }

        /// <summary>
        /// Nullable: null means no calculated value is stored, which is distinct from a stored 0.0.
        /// </summary>
        private double? fCalculateValue;
        public double? CalculateValue
        {
            get { return fCalculateValue; }
            set { SetPropertyValue("CalculateValue", ref fCalculateValue, value); }
        }

        /// <summary>
        /// Filled from the series reference inside each reading's composite key, not from a plain
        /// reference property.
        /// </summary>
        [Association(@"DbTemperatureOutsideValueReferencesDbTemperatureOutside")]
        public XPCollection<DbTemperatureOutsideValue> TemperatureOutsideValues
        {
            get { return GetCollection<DbTemperatureOutsideValue>(nameof(TemperatureOutsideValues)); }
        }
        [Association(@"DbMeasureSchemeReferencesDbTemperatureOutside")]
        public XPCollection<DbMeasureScheme> MeasureSchemes
        {
            get { return GetCollection<DbMeasureScheme>(nameof(MeasureSchemes)); }
        }
        [Association(@"DbDispatcherGraphValueReferencesDbTemperatureOutside")]
        public XPCollection<DbDispatcherGraphValue> DispatcherGraphValues
        {
            get { return GetCollection<DbDispatcherGraphValue>(nameof(DispatcherGraphValues)); }
        }

        public DbTemperatureOutside(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}
