/*
 * Describes a stored component file in the GISComFile table: a type code, a name, two version
 * strings, a hash, and a reference to the DbFile row that holds its bytes. The content stays in
 * the File table, so loading this record leaves the bytes unread until FileId's Data is accessed.
 * Every text column is sized at 50 characters, so longer names, versions or hashes do not fit the
 * schema.
 */
using System;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("GISComFile"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "FileId,Name")]
    public class DbGISComFile : XPLiteObject
    {
        int fId;
        [Key(true)]
        public int Id
{
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// A plain integer code with no meaning defined in this class.
        /// </summary>
        int fGISType;
        public int GISType
        {
            get { return fGISType; }
            set { SetPropertyValue<int>(nameof(GISType), ref fGISType, value); }
        }
        string fName;
        [Size(50)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }
        string fVersion;
        [Size(50)]
        public string Version
        {
            get { return fVersion; }
            set { SetPropertyValue<string>(nameof(Version), ref fVersion, value); }
        }
        string fFullVersion;
        [Size(50)]
        public string FullVersion
        {
            get { return fFullVersion; }
            set { SetPropertyValue<string>(nameof(FullVersion), ref fFullVersion, value); }
        }
        /// <summary>
        /// Listed under the class's NotNull columns. Because the association name pairs with
        /// DbFile.GISComFiles, XPO keeps that collection in step when this reference changes and
        /// the collection is already loaded.
        /// </summary>
        DbFile fFileId;
        [Association(@"DbGISComFileReferencesDbFile")]
        public DbFile FileId
        {
            get { return fFileId; }
            set { SetPropertyValue<DbFile>(nameof(FileId), ref fFileId, value); }
        }
        string fHash;
        [Size(50)]
        public string Hash
        {
            get { return fHash; }
            set { SetPropertyValue<string>(nameof(Hash), ref fHash, value); }
        }

        public DbGISComFile(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
