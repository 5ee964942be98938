/*
 * Maps a row of SchemeMeasureChannel, which places a measure channel ID in one scheme along with
 * MeasureChannelNumber and MeasureChannelInOut values. SchemeId is the child end of the
 * SchemeMeasureChannels association on DbVdScheme, so XPO keeps that collection in step with the
 * reference. The channel itself is a plain int with no loaded object, and Id is assigned by the
 * caller.
 */
using DevExpress.Xpo;
namespace ObvaTo.External.GallezaDispatcher {
    [PersistentAttribute("SchemeMeasureChannel")]
    public class DbVdSchemeMeasureChannel : XPLiteObject {
        
        private int fId;
        private DbVdScheme fSchemeId;
        private int fMeasureChannelId;
        private int fMeasureChannelNumber;
        /// <summary>
        /// MeasureChannelNumber and MeasureChannelInOut are plain ints; this class sets no range on
        /// them, and a new object holds 0 for both.
        /// </summary>
        private int fMeasureChannelInOut;
        private int fUID;
        
        public DbVdSchemeMeasureChannel(Session session) : 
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
        
        /// <summary>
        /// The association name must equal the one on DbVdScheme.SchemeMeasureChannels, or XPO
        /// cannot pair this reference with that collection.
        /// </summary>
        [PersistentAttribute("IDScheme")]
        [AssociationAttribute("SchemeMeasureChannelReferencesScheme")]
        public DbVdScheme SchemeId {
            get {
                return this.fSchemeId;
            }
            set {
                SetPropertyValue<DbVdScheme>("SchemeId", ref this.fSchemeId, value);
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
        
        public int MeasureChannelNumber {
            get {
                return this.fMeasureChannelNumber;
            }
            set {
                SetPropertyValue<int>("MeasureChannelNumber", ref this.fMeasureChannelNumber, value);
            }
        }
        
        public int MeasureChannelInOut {
            get {
                return this.fMeasureChannelInOut;
            }
            set {
                SetPropertyValue<int>("MeasureChannelInOut", ref this.fMeasureChannelInOut, value);
            }
        }
        
        public int UID {
            get {
                return this.fUID;
            }
            set {
                SetPropertyValue<int>("UID", ref this.fUID, value);
            }
        }
    }
}
