/*
 * Keeps raw file contents in the File table, with a flag that says whether the stored bytes are
 * compressed. It lists the DbRasterMapImage and DbGISComFile rows that point at it. Nothing here
 * compresses or expands Data, so readers must check Compressed before using the bytes.
 */
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.IO;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("File"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "Data")]
    public class DbFile : XPLiteObject
    {
        int fId;
        [Key(true)]
        public int Id
{
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// Delayed loading keeps large contents out of queries until Data is read. Size(-1) removes
        /// the length limit.
        /// </summary>
        [Delayed(true), Size(-1), MemberDesignTimeVisibility(true)]
        public byte[] Data
        {
            get { return GetDelayedPropertyValue<byte[]>(nameof(Data)); }
            set { SetDelayedPropertyValue<byte[]>(nameof(Data), value); }
        }
        bool fCompressed;
        public bool Compressed
        {
            get { return fCompressed; }
            set { SetPropertyValue<bool>(nameof(Compressed), ref fCompressed, value); }
        }
        /// <summary>
        /// These are the reverse sides of the references held by DbRasterMapImage and DbGISComFile,
        /// and each loads only when first read.
        /// </summary>
        [Association(@"DbRasterMapImageReferencesDbFile")]
        public XPCollection<DbRasterMapImage> RasterMapImages { get { return GetCollection<DbRasterMapImage>(nameof(RasterMapImages)); } }
        [Association(@"DbGISComFileReferencesDbFile")]
        public XPCollection<DbGISComFile> GISComFiles { get { return GetCollection<DbGISComFile>(nameof(GISComFiles)); } }

        public DbFile(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
