/*
 * Persists one numbered entry of a DbReport, optionally tied to a DbEquipType and a system type,
 * with an Events string, an IsOpenScheme flag and its DbReportChannel rows. The unique index on
 * ReportId plus Number means a report cannot hold two items with the same Number. Name has no
 * backing field; it is rebuilt on each read from the equipment type and the system type.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("ReportItem")]
    [Custom("NotNull", "ReportId")]
    public partial class DbReportItem : XPLiteObject
    {
        public DbReportItem(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbReportItem
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        DbReport fReportId;
        [Indexed("Number", Name = "iReportItem1", Unique = true), Association("DbReportItemReferencesDbReport")]
        public DbReport ReportId
        {
            get { return fReportId; }
            set { SetPropertyValue<DbReport>(nameof(ReportId), ref fReportId, value); }
        }

        DbEquipType fEquipTypeId;
        [Association("DbReportItemReferencesDbEquipType")]
        public DbEquipType EquipTypeId
        {
            get { return fEquipTypeId; }
            set { SetPropertyValue<DbEquipType>(nameof(EquipTypeId), ref fEquipTypeId, value); }
        }

        /// <summary>
        /// Builds the name from up to two parts joined by "+": first the maker name for the
        /// equipment type code, then the system type name. For example, maker name "A" and system
        /// type name "B" give "A+B". With only one part there is no separator, and with neither
        /// part the result is an empty string.
        /// </summary>
        public string Name
        {
            get
            {
                var names = new List<string>();
                if (EquipTypeId is not null)
                {
                    // The int Code is cast to EquipTypeCodeEnum without a check, so a code that is
                    // not a named member still reaches the lookup; a null result just skips this
                    // part.
                    var equipMaker = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)EquipTypeId.Code);
                    if (equipMaker is not null)
                    {
                        names.Add(equipMaker.Name);
                    }
                }
                // SystemType.Value is read only after this helper check passes.
                if(!VspCommonHelper.IsNullOrDefaultValue(SystemType))
                {
                    names.Add(SchemeHelper.GetSystemTypeName((SchemeSystemTypeEnum)SystemType.Value));
                }
                return string.Join("+", names);
            }
        }

        string fEvents;
        [Size(SizeAttribute.Unlimited)]
        public string Events
        {
            get { return fEvents; }
            set { SetPropertyValue<string>(nameof(Events), ref fEvents, value); }
        }

        int? fSystemType;
        public int? SystemType
        {
            get { return fSystemType; }
            set { SetPropertyValue<int?>(nameof(SystemType), ref fSystemType, value); }
        }

        bool? fIsOpenScheme;
        public bool? IsOpenScheme
        {
            get { return fIsOpenScheme; }
            set { SetPropertyValue<bool?>(nameof(IsOpenScheme), ref fIsOpenScheme, value); }
        }

        int fNumber;
        public int Number
        {
            get { return fNumber; }
            set { SetPropertyValue<int>(nameof(Number), ref fNumber, value); }
        }

        [Association("DbReportChannelReferencesDbReportItem")]
        public XPCollection<DbReportChannel> ReportChannels { get { return GetCollection<DbReportChannel>(nameof(ReportChannels)); } }
    }

}
