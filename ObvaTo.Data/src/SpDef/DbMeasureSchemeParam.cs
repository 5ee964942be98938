/*
 * Maps one row of the MeasureSchemeParam table through XPO. The row links a measure scheme, one of
 * its scheme channels and, optionally, a node equipment item to an integer CommonParam and two
 * parameter-name strings. The three references are association ends, and their opposite
 * collections sit on the related classes, for example DbSchemeChannel.MeasureSchemeParams. Every
 * setter goes through SetPropertyValue so XPO tracks the change, and the RowVersion column named
 * by OptimisticLocking makes a save fail when another session changed the row first.
 */
using DevExpress.Xpo;
namespace ObvaTo.Data.SpDef {
    [System.Reflection.Obfuscation]
    [Persistent("MeasureSchemeParam"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "RowVersion,MeasureSchemeId")]
    public class DbMeasureSchemeParam : XPLiteObject {
        int fId;
        [Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        DbMeasureScheme? fMeasureSchemeId;
        /// <summary>
        /// Composite unique index over MeasureSchemeId, SchemeChannelId and CommonParam. A scheme
        /// can hold a given CommonParam only once per channel, so saving a second row with the same
        /// triple fails in the database.
        /// </summary>
        [Indexed("SchemeChannelId;CommonParam", Name = "iMeasureSchemeParam1", Unique = true)]
        [Association("DbMeasureSchemeParamReferencesDbMeasureScheme")]
        public DbMeasureScheme? MeasureSchemeId {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue<DbMeasureScheme>("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }
        DbSchemeChannel fSchemeChannelId = null!;
        [Association("DbMeasureSchemeParamReferencesDbSchemeChannel")]
        public DbSchemeChannel SchemeChannelId {
            get { return fSchemeChannelId; }
            set { SetPropertyValue<DbSchemeChannel>("SchemeChannelId", ref fSchemeChannelId, value); }
        }
        int fCommonParam;
        public int CommonParam {
            get { return fCommonParam; }
            set { SetPropertyValue<int>("CommonParam", ref fCommonParam, value); }
        }
        string? fArchiveMeasureParam;
        [Size(50)]
        public string? ArchiveMeasureParam {
            get { return fArchiveMeasureParam; }
            set { SetPropertyValue<string?>("ArchiveMeasureParam", ref fArchiveMeasureParam, value); }
        }
        string? fCurrentMeasureParam;
        [Size(50)]
        public string? CurrentMeasureParam {
            get { return fCurrentMeasureParam; }
            set { SetPropertyValue<string?>("CurrentMeasureParam", ref fCurrentMeasureParam, value); }
        }
        DbNodeEquip? fNodeEquipId;
        /// <summary>
        /// Non-unique index that lets rows be found by equipment. Many rows may point to the same
        /// equipment, and a row may point to none.
        /// </summary>
        [Indexed(Name = "iMeasureSchemeParam2")]
        [Association("DbMeasureSchemeParamReferencesDbNodeEquip")]
        public DbNodeEquip? NodeEquipId {
            get { return fNodeEquipId; }
            set { SetPropertyValue<DbNodeEquip>("NodeEquipId", ref fNodeEquipId, value); }
        }
        public DbMeasureSchemeParam(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
}
