/*
 * Defines one channel of a scheme in the SchemeChannel table. The channel is keyed by channel
 * type, number and exclude flag, and carries IsIn and IsOut flags and the measure-scheme
 * parameters attached to it. Name builds display text from these fields, and ISchemeChannelKey
 * exposes the type as SchemeChannelTypeEnum.
 */
using DevExpress.Xpo;
namespace ObvaTo.Data.SpDef {
    [System.Reflection.Obfuscation]
    [Persistent("SchemeChannel"), CustomAttribute("NotNull", "SchemeId")]
    [Indices("SchemeId")]
    public class DbSchemeChannel : XPLiteObject, ISchemeChannelKey {
        int fId;
        [Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        DbScheme fSchemeId;
        /// <summary>
        /// Unique over SchemeId, ChannelType, Number and IsExclude. Within one scheme a channel
        /// type and number can therefore exist once with IsExclude clear and once with it set.
        /// </summary>
        [Indexed("ChannelType;Number;IsExclude", Name = "iSchemeChannel2", Unique = true)]
        [Association("DbSchemeChannelReferencesDbScheme")]
        public DbScheme SchemeId {
            get { return fSchemeId; }
            set { SetPropertyValue<DbScheme>("SchemeId", ref fSchemeId, value); }
        }
        int fChannelType;
        public int ChannelType {
            get { return fChannelType; }
            set { SetPropertyValue<int>("ChannelType", ref fChannelType, value); }
        }
        int fNumber;
        public int Number {
            get { return fNumber; }
            set { SetPropertyValue<int>("Number", ref fNumber, value); }
        }
        bool fIsExclude;
        public bool IsExclude {
            get { return fIsExclude; }
            set { SetPropertyValue<bool>("IsExclude", ref fIsExclude, value); }
        }
        bool fIsIn;
        public bool IsIn {
            get { return fIsIn; }
            set { SetPropertyValue<bool>("IsIn", ref fIsIn, value); }
        }
        bool fIsOut;
        public bool IsOut {
            get { return fIsOut; }
            set { SetPropertyValue<bool>("IsOut", ref fIsOut, value); }
        }
        /// <summary>
        /// Starts from the description text that VspCommonHelper.GetDescription returns for the
        /// channel type. It appends ", N" only when Number is not 1, and appends a fixed suffix
        /// when IsExclude is set. For example, Number 2 with IsExclude set gives the description,
        /// then ", 2", then the suffix; Number 1 without the flag gives the description alone.
        /// </summary>
        public string Name {
            get {
                var s = VspCommonHelper.GetDescription<SchemeChannelTypeEnum>((SchemeChannelTypeEnum)ChannelType);
                if(Number != 1)
                    s += ", " + Number.ToString();
                if(IsExclude)
                    s += " (контрольный)";
                return s;
            }
        }
        [Association("DbMeasureSchemeParamReferencesDbSchemeChannel")]
        public XPCollection<DbMeasureSchemeParam>? MeasureSchemeParams { get { return GetCollection<DbMeasureSchemeParam>("MeasureSchemeParams"); } }
        SchemeChannelTypeEnum ISchemeChannelKey.ChannelType { get { return (SchemeChannelTypeEnum)ChannelType; } }
        public DbSchemeChannel(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
