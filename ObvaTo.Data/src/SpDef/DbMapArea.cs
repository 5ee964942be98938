/*
 * Persists one link between a DbAddress and a DbMap in the MapArea table and names the map object
 * by MapObjectId. Optimistic locking on RowVersion rejects a save over a change made by another
 * session.
 */
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    /// <summary>
    /// Ties an address to a map object; the address and map are listed as required, while
    /// MapObjectId is limited to 50 characters and may stay empty.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("MapArea"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "AddressId,MapId")]
    public class DbMapArea : XPLiteObject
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
        DbAddress fAddressId;
        [Association(@"DbMapAreaReferencesDbAddress")]
        public DbAddress AddressId
        {
            get { return fAddressId; }
            set { SetPropertyValue<DbAddress>(nameof(AddressId), ref fAddressId, value); }
        }
        DbMap fMapId;
        /// <summary>
        /// The association name matches DbMap.MapAreas, which is how XPO pairs this reference with
        /// that collection.
        /// </summary>
        [Association(@"DbMapAreaReferencesDbMap")]
        public DbMap MapId
        {
            get { return fMapId; }
            set { SetPropertyValue<DbMap>(nameof(MapId), ref fMapId, value); }
        }
        string fMapObjectId;
        [Size(50)]
        public string MapObjectId
        {
            get { return fMapObjectId; }
            set { SetPropertyValue<string>(nameof(MapObjectId), ref fMapObjectId, value); }
        }

        /// <summary>
        /// Every area is bound to the session that creates or loads it.
        /// </summary>
        public DbMapArea(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
