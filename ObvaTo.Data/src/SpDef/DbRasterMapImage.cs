/*
 * Persists an image record tied to a DbFile under a name and a hash, and exposes the
 * DbRasterMapLayer rows that point back to it. Each XPO Association name pairs a reference with
 * the collection on the other class, so XPO keeps the RasterMapLayers collection in step with the
 * layers' RasterMapImageId references.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("RasterMapImage"), OptimisticLocking("RowVersion")]
    [Custom("NotNull", "FileId,Name")]
    public partial class DbRasterMapImage : XPLiteObject
    {
        public DbRasterMapImage(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbRasterMapImage
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbFile fFileId;
        [Association("DbRasterMapImageReferencesDbFile")]
        public DbFile FileId
        {
            get { return fFileId; }
            set { SetPropertyValue<DbFile>(nameof(FileId), ref fFileId, value); }
        }

        string fName;
        /// <summary>
        /// Size sets the column length XPO uses when it creates the schema: 255 characters for Name
        /// here, and 50 for Hash below.
        /// </summary>
        [Size(255)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }

        string fHash;
        [Size(50)]
        public string Hash
        {
            get { return fHash; }
            set { SetPropertyValue<string>(nameof(Hash), ref fHash, value); }
        }

        [Association("DbRasterMapLayerReferencesDbRasterMapImage")]
        public XPCollection<DbRasterMapLayer> RasterMapLayers { get { return GetCollection<DbRasterMapLayer>(nameof(RasterMapLayers)); } }
    }

}
