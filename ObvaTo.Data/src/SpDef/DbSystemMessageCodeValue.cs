/*
 * Persists a text Value that is looked up by the combination of Type, EquipTypeCode, EventGroup
 * and Code. The class holds no references to other persistent classes.
 */
using System;
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef
{
    [System.Reflection.Obfuscation]
    [Persistent("SystemMessageCodeValue")]
    public partial class DbSystemMessageCodeValue : XPLiteObject
    {
        public DbSystemMessageCodeValue(Session session)
            : base(session)
        {
        }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

    partial class DbSystemMessageCodeValue
    {
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }

        /// <summary>
        /// Type is a byte, so it holds 0 to 255; Code below is a short, holding -32768 to 32767.
        /// </summary>
        byte fType;
        /// <summary>
        /// The unique index covers Type, EquipTypeCode, EventGroup and Code together, so only the
        /// full four-part combination must be distinct. For example, two rows may share Type,
        /// EquipTypeCode and EventGroup as long as their Code differs.
        /// </summary>
        [Indexed("EquipTypeCode;EventGroup;Code", Name = "iSystemMessageCodeValue", Unique = true)]
        public byte Type
        {
            get { return fType; }
            set { SetPropertyValue<byte>(nameof(Type), ref fType, value); }
        }

        int? fEquipTypeCode;
        public int? EquipTypeCode
        {
            get { return fEquipTypeCode; }
            set { SetPropertyValue<int?>(nameof(EquipTypeCode), ref fEquipTypeCode, value); }
        }

        string fEventGroup;
        [Size(20)]
        public string EventGroup
        {
            get { return fEventGroup; }
            set { SetPropertyValue<string>(nameof(EventGroup), ref fEventGroup, value); }
        }

        short fCode;
        public short Code
        {
            get { return fCode; }
            set { SetPropertyValue<short>(nameof(Code), ref fCode, value); }
        }

        string fValue;
        [Size(SizeAttribute.Unlimited)]
        public string Value
        {
            get { return fValue; }
            set { SetPropertyValue<string>(nameof(Value), ref fValue, value); }
        }
    }

}
