/*
 * Maps a row of SchemeCommonField, tying a common field ID to one scheme. The scheme side is a
 * real XPO reference in the SchemeCommonFields association, so XPO keeps that scheme's collection
 * in step with it. CommonFieldId stays a plain int, and the caller assigns Id.
 */
using DevExpress.Xpo;
namespace ObvaTo.External.GallezaDispatcher {
    [PersistentAttribute("SchemeCommonField")]
    public class DbVdSchemeCommonField : XPLiteObject {
        
        private int fId;
        private DbVdScheme fSchemeId;
        private int fCommonFieldId;
        private int fUID;
        
        public DbVdSchemeCommonField(Session session) : 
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
        /// Stored as the scheme's Id in the IDScheme column; while the reference is null, the row
        /// belongs to no scheme's collection.
        /// </summary>
        [PersistentAttribute("IDScheme")]
        [AssociationAttribute("SchemeCommonFieldReferencesScheme")]
        public DbVdScheme SchemeId {
            get {
                return this.fSchemeId;
            }
            set {
                SetPropertyValue<DbVdScheme>("SchemeId", ref this.fSchemeId, value);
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
