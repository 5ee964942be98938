/*
 * Stores a SeasonAutoSet for one measure scheme as a JSON string under the key
 * Analysis.SeasonAutoSet, which is also the scope name passed to the base class. OnLoad and OnSave
 * convert between the string and the object, and the factories load from a session or from another
 * scope.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	public class MeasureSchemePropertiesSeasonAutoSet : MeasureSchemePropertiesScope
	{
		public MeasureSchemePropertiesSeasonAutoSet(DbMeasureScheme measureScheme)
			: base(measureScheme, "Analysis.SeasonAutoSet", removeNotExistProperties: true)
		{
		}

		public SeasonAutoSet Value { get; set; }

		protected override void OnLoad(Dictionary<string,string> properties)
		{
			// A missing or blank value leaves Value untouched, which on a freshly built instance
			// means null.
			if (properties.TryGetValue("Analysis.SeasonAutoSet", out string s) && !StringHelper.IsNullOrWhiteSpace(s))
				Value = SeasonAutoSet.FromJson(s);
		}

		protected override bool OnSave(Dictionary<string, string> properties)
		{
			properties.Clear();

			if (Value != null)
				properties["Analysis.SeasonAutoSet"] = Value.ToJson();

			return true;
		}
        
        public static MeasureSchemePropertiesSeasonAutoSet FromDb(Session session, DbMeasureScheme measureScheme)
        {
            var obj = new MeasureSchemePropertiesSeasonAutoSet(measureScheme);
            obj.Load(session);
            return obj;
        }

        public static MeasureSchemePropertiesSeasonAutoSet FromScope(MeasureSchemePropertiesScope measureSchemePropertiesScope)
        {
            var obj = new MeasureSchemePropertiesSeasonAutoSet(measureSchemePropertiesScope.MeasureScheme);
            obj.Load(measureSchemePropertiesScope);
            return obj;
        }
    }
}
