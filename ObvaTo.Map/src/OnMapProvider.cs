/*
 * Plain data holders: a map level shown by its Name, a map paired with its database record, and
 * the layer and field names that describe a street table.
 */
using DevExpress.XtraMap;
using ObvaTo.Data.SpDef;
namespace ObvaTo.Map
{
    public class MapLevelInfo
    {
        public string ID;
        public string Name;
        public override string ToString()
        {
            return Name;
        }

    }

    public class MapData
    {
        public IMap Map;
        public DbMap itemMap;
    }

    public class StreetDefines
    {
        public string[] Layer = new string[2];
        public string TableName = "";
        public string FieldID = "";
        public string FieldStreet = "";
        public string FieldArea = "";
        public string FieldToun = "";
        public string FieldRegion = "";
    }
}
