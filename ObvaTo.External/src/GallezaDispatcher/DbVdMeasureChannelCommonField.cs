/*
 * Maps a row of MeasureChannelCommonField, a link table that pairs a measure channel ID with a
 * common field ID. Both are stored as plain ints rather than XPO references, so no related objects
 * are loaded, and a link is made by setting the two numbers and saving. The ID key is not
 * generated by XPO and must be set by the caller.
 */
using DevExpress.Xpo;
namespace ObvaTo.External.GallezaDispatcher {
    [PersistentAttribute("MeasureChannelCommonField")]
    public class DbVdMeasureChannelCommonField : XPLiteObject {
        
        private int fId;
        private int fMeasureChannelId;
        private int fCommonFieldId;
        
        public DbVdMeasureChannelCommonField(Session session) : 
                base(session) {
        }
        
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        [KeyAttribute()]
        [PersistentAttribute("ID")]
        public int Id {
            get {
                return this.fId;
            }
            set {
                SetPropertyValue<int>("Id", ref this.fId, value);
            }
        }
        
        [PersistentAttribute("IDMeasureChannel")]
        public int MeasureChannelId {
            get {
                return this.fMeasureChannelId;
            }
            set {
                SetPropertyValue<int>("MeasureChannelId", ref this.fMeasureChannelId, value);
            }
        }
        
        [PersistentAttribute("IDCommonField")]
        public int CommonFieldId {
            get {
                return this.fCommonFieldId;
            }
            set {
                SetPropertyValue<int>("CommonFieldId", ref this.fCommonFieldId, value);
            }
        }
    }
}
