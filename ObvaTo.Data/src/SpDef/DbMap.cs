/*
 * Persists a map definition in the Map table with optimistic locking on RowVersion, so saving a
 * map that another session changed after it was read fails instead of overwriting. It owns four
 * child collections, each filled from the DbMapLevel, DbMapArea, DbMapNode or DbMapMeasureScheme
 * rows whose association of the same name points back to this map.
 */
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    /// <summary>
    /// A map definition; Name is unbounded and required, and the connection, object and street
    /// settings are free text of any length.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("Map"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "Name")]
    public class DbMap : XPLiteObject
    {
        int fId;
        /// <summary>
        /// Key(true) marks the key as generated by the database.
        /// </summary>
        [Key(true)]
        public int Id
{
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        string fName;
        [Size(-1)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }
        int fGISType;
        /// <summary>
        /// A plain integer with no range check in this class.
        /// </summary>
        public int GISType
        {
            get { return fGISType; }
            set { SetPropertyValue<int>(nameof(GISType), ref fGISType, value); }
        }
        string fConnectParams;
        /// <summary>
        /// Free text whose format this class does not check.
        /// </summary>
        [Size(-1)]
        public string ConnectParams
        {
            get { return fConnectParams; }
            set { SetPropertyValue<string>(nameof(ConnectParams), ref fConnectParams, value); }
        }
        string fMapObjectParams;
        [Size(-1)]
        public string MapObjectParams
        {
            get { return fMapObjectParams; }
            set { SetPropertyValue<string>(nameof(MapObjectParams), ref fMapObjectParams, value); }
        }
        string fStreetDefines;
        [Size(-1)]
        public string StreetDefines
        {
            get { return fStreetDefines; }
            set { SetPropertyValue<string>(nameof(StreetDefines), ref fStreetDefines, value); }
        }
        /// <summary>
        /// Levels, areas, nodes and measure schemes all point back to the map; unlike DbMapArea and
        /// DbMapLevel, these children have no unique index here.
        /// </summary>
        [Association(@"DbMapLevelReferencesDbMap")]
        public XPCollection<DbMapLevel> MapLevels { get { return GetCollection<DbMapLevel>(nameof(MapLevels)); } }
        [Association(@"DbMapMeasureSchemeReferencesDbMap")]
        public XPCollection<DbMapMeasureScheme> MapMeasureSchemes { get { return GetCollection<DbMapMeasureScheme>(nameof(MapMeasureSchemes)); } }
        [Association(@"DbMapAreaReferencesDbMap")]
        public XPCollection<DbMapArea> MapAreas { get { return GetCollection<DbMapArea>(nameof(MapAreas)); } }
        [Association(@"DbMapNodeReferencesDbMap")]
        public XPCollection<DbMapNode> MapNodes { get { return GetCollection<DbMapNode>(nameof(MapNodes)); } }

        /// <summary>
        /// Every map is bound to the session that creates or loads it.
        /// </summary>
        public DbMap(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
