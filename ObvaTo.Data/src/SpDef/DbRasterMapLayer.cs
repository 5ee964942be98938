/*
 * Persists one layer of a DbRasterMapImage with a name, a Position and a visibility flag, and
 * lists the DbRasterMapObject rows placed on it. The layer points to its image through
 * RasterMapImageId, whose association name matches the RasterMapLayers collection on the image.
 * Objects point back to the layer in the same way, which gives an image, layer, object tree.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("RasterMapLayer"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "RasterMapImageId,Name")]
    public partial class DbRasterMapLayer : XPLiteObject
    {
        public DbRasterMapLayer(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbRasterMapLayer
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbRasterMapImage fRasterMapImageId;
        [Association("DbRasterMapLayerReferencesDbRasterMapImage")]
        public DbRasterMapImage RasterMapImageId
        {
            get { return fRasterMapImageId; }
            set { SetPropertyValue<DbRasterMapImage>(nameof(RasterMapImageId), ref fRasterMapImageId, value); }
        }

        string fName;
        [Size(50)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }

        /// <summary>
        /// Position is a plain int with no range check or uniqueness rule here, so any ordering of
        /// layers is kept by the code that sets it.
        /// </summary>
        int fPosition;
        public int Position
        {
            get { return fPosition; }
            set { SetPropertyValue<int>(nameof(Position), ref fPosition, value); }
        }

        bool fVisible;
        public bool Visible
        {
            get { return fVisible; }
            set { SetPropertyValue<bool>(nameof(Visible), ref fVisible, value); }
        }

        [Association("DbRasterMapObjectReferencesDbRasterMapLayer")]
        public XPCollection<DbRasterMapObject> RasterMapObjects { get { return GetCollection<DbRasterMapObject>(nameof(RasterMapObjects)); } }
    }

}
