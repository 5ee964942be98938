/*
 * Stores a file attached to a piece of equipment in the EquipFile table, with the content bytes, a
 * stored size and a change time. Data is a delayed property, read from the database only when
 * first accessed, so listing files does not load their contents. Size and TimeChanged are plain
 * columns that nothing here derives from Data, so whoever sets the bytes must also set them.
 */
using System;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("EquipFile"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "EquipId,Name,Data")]
    public class DbEquipFile : XPLiteObject, IDbObjectFile
    {
        int fId;
        [Key(true)]
        public int Id
{
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        DbEquip fEquipId;
        [Association(@"DbEquipFileReferencesDbEquip")]
        public DbEquip EquipId
        {
            get { return fEquipId; }
            set { SetPropertyValue<DbEquip>(nameof(EquipId), ref fEquipId, value); }
        }
        /// <summary>
        /// Lets code that handles any object file set the owner generically. A value that is not a
        /// DbEquip throws InvalidCastException, while null passes the cast and clears the
        /// reference.
        /// </summary>
        object IDbObjectFile.Parent { get => EquipId; set => EquipId = (DbEquip)value; }
        string fName;
        [Size(512)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }
        /// <summary>
        /// Delayed(true) loads the bytes on first access and writes them back only when they were
        /// changed. Size(-1) makes the column unlimited in length.
        /// </summary>
        [Delayed(true), Size(-1), MemberDesignTimeVisibility(true)]
        public byte[] Data
        {
            get { return GetDelayedPropertyValue<byte[]>(nameof(Data)); }
            set { SetDelayedPropertyValue<byte[]>(nameof(Data), value); }
        }
        int fSize;
        public int Size
        {
            get { return fSize; }
            set { SetPropertyValue<int>(nameof(Size), ref fSize, value); }
        }
        DateTime fTimeChanged;
        public DateTime TimeChanged
        {
            get { return fTimeChanged; }
            set { SetPropertyValue<DateTime>(nameof(TimeChanged), ref fTimeChanged, value); }
        }

        public DbEquipFile(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
