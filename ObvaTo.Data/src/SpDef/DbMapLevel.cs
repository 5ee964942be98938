/*
 * Persists one level of a map in the MapLevel table, tying an AddressType and a TypeLevel to a map
 * object. Optimistic locking on RowVersion rejects a save over another session's change.
 */
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    /// <summary>
    /// One level of a map, keyed by AddressType and TypeLevel; only MapId is listed as required,
    /// and MapObjectId holds at most 50 characters.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("MapLevel"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "MapId")]
    public class DbMapLevel : XPLiteObject
    {
        int fId;
        [Key(true)]
        public int Id
{
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        DbMap fMapId;
        /// <summary>
        /// Pairs with DbMap.MapLevels through the association name.
        /// </summary>
        [Association(@"DbMapLevelReferencesDbMap")]
        public DbMap MapId
        {
            get { return fMapId; }
            set { SetPropertyValue<DbMap>(nameof(MapId), ref fMapId, value); }
        }
        int fAddressType;
        /// <summary>
        /// AddressType and TypeLevel are plain integers with no range check and no unique index
        /// here, so two levels of one map may repeat the same pair.
        /// </summary>
        public int AddressType
        {
            get { return fAddressType; }
            set { SetPropertyValue<int>(nameof(AddressType), ref fAddressType, value); }
        }
        string fMapObjectId;
        [Size(50)]
        public string MapObjectId
        {
            get { return fMapObjectId; }
            set { SetPropertyValue<string>(nameof(MapObjectId), ref fMapObjectId, value); }
        }
        int fTypeLevel;
        public int TypeLevel
        {
            get { return fTypeLevel; }
            set { SetPropertyValue<int>(nameof(TypeLevel), ref fTypeLevel, value); }
        }

        public DbMapLevel(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
