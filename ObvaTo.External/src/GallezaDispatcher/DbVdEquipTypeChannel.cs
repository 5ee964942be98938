/*
 * Maps rows of the EquipTypeChannel table to XPO objects that are loaded and saved through a
 * Session. A row can point to another row of the same table through IDEquipTypeChannel, which
 * forms a parent-to-children tree. Each row also exposes the assignment schemes linked to it by
 * association name.
 */
using DevExpress.Xpo;
namespace ObvaTo.External.GallezaDispatcher
{
    [Persistent("EquipTypeChannel")]
    public class DbVdEquipTypeChannel:XPLiteObject
    {
        private int fId;
        /// <summary>
        /// Plain Key without true means XPO does not generate this value, so the caller must set Id
        /// before a new object is saved.
        /// </summary>
        [Key,Persistent("ID")]
        public int Id
        {
            get => fId;
            set => SetPropertyValue(nameof(Id), ref fId, value);
        }

        private int fEquipTypeId;
        /// <summary>
        /// This is stored as a bare integer rather than an association, so XPO neither loads nor
        /// checks a related object for it.
        /// </summary>
        [Persistent("IDEquipType")]
        public int EquipTypeId
        {
            get => fEquipTypeId;
            set => SetPropertyValue(nameof(EquipTypeId), ref fEquipTypeId, value);

        }

        private DbVdEquipTypeChannel fEquipTypeChannelId;
        /// <summary>
        /// This holds another channel object rather than a number; XPO writes that object's key
        /// into IDEquipTypeChannel, and null leaves the column empty.
        /// </summary>
        [Persistent("IDEquipTypeChannel"), Association("EquipTypeChannelReferencesEquipTypeChannel")]
        public DbVdEquipTypeChannel EquipTypeChannelId
        {
            get => fEquipTypeChannelId;
            set => SetPropertyValue(nameof(EquipTypeChannelId), ref fEquipTypeChannelId, value);
        }

        private string fName;
        [Size(50)]
        public string Name
        {
            get => fName;
            set => SetPropertyValue(nameof(Name), ref fName, value);
        }

        private bool fIsSystem;
        public bool IsSystem
        {
            get => fIsSystem;
            set => SetPropertyValue(nameof(IsSystem), ref fIsSystem, value);
        }

        private int fNumber;
        public int Number
        {
            get => fNumber;
            set => SetPropertyValue(nameof(Number), ref fNumber, value);
        }

        private int fMaxChannels;
        public int MaxChannels
        {
            get => fMaxChannels;
            set => SetPropertyValue(nameof(MaxChannels), ref fMaxChannels, value);
        }



        /// <summary>
        /// This is the many side of the self-reference and lists every channel whose
        /// EquipTypeChannelId points here; its association name must match the one on
        /// EquipTypeChannelId.
        /// </summary>
        [Association("EquipTypeChannelReferencesEquipTypeChannel")]
        public XPCollection<DbVdEquipTypeChannel> EquipTypeChannelCollection => GetCollection<DbVdEquipTypeChannel>(nameof(EquipTypeChannelCollection));
        [Association("DbVdEquipAssignSchemeReferencesDbVdEquipTypeChannel")]
        public XPCollection<DbVdEquipAssignScheme> DbVdEquipAssignSchemes => GetCollection<DbVdEquipAssignScheme>(nameof(DbVdEquipAssignSchemes));

        public DbVdEquipTypeChannel(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
