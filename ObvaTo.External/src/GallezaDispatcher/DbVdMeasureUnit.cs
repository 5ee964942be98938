/*
 * Maps a row of MeasureUnit and links units to one another through a self-referencing XPO
 * association. The MeasureUnitId reference stores the referenced row's key in the IDMeasureUnit
 * column. MeasureUnitCollection is the other end of the same named association and holds every
 * unit whose reference points at this one. MeasureUnitGroupId and MeasureParamId are plain ints
 * with no loaded object, and the key is assigned by the caller, not generated.
 */
using DevExpress.Xpo;
namespace ObvaTo.External.GallezaDispatcher
{
    [DevExpress.Xpo.PersistentAttribute("MeasureUnit")]
    public class DbVdMeasureUnit : XPLiteObject
    {

        private int fId;
        private string fCode;
        private string fName;
        private string fDescription;
        private int fMeasureUnitGroupId;
        private int fMeasureParamId;
        private bool fMultiply;
        private double fSize;
        private DbVdMeasureUnit fMeasureUnitId;

        public DbVdMeasureUnit(Session session) :
                base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        [KeyAttribute()]
        [PersistentAttribute("ID")]
        public int Id
        {
            get {
                return this.fId;
            }
            set {
                SetPropertyValue<int>("Id", ref this.fId, value);
            }
        }

        /// <summary>
        /// Code gets a database index named IX_MeasureUnit; the attribute does not set Unique, so
        /// this mapping does not reject duplicate codes.
        /// </summary>
        [IndexedAttribute(Name = "IX_MeasureUnit")]
        [SizeAttribute(32)]
        public string Code
        {
            get {
                return this.fCode;
            }
            set {
                SetPropertyValue<string>("Code", ref this.fCode, value);
            }
        }

        [SizeAttribute(15)]
        public string Name
        {
            get {
                return this.fName;
            }
            set {
                SetPropertyValue<string>("Name", ref this.fName, value);
            }
        }

        [SizeAttribute(60)]
        public string Description
        {
            get {
                return this.fDescription;
            }
            set {
                SetPropertyValue<string>("Description", ref this.fDescription, value);
            }
        }

        [PersistentAttribute("IDMeasureUnitGroup")]
        public int MeasureUnitGroupId
        {
            get {
                return this.fMeasureUnitGroupId;
            }
            set {
                SetPropertyValue<int>("MeasureUnitGroupId", ref this.fMeasureUnitGroupId, value);
            }
        }

        [PersistentAttribute("IDMeasureParam")]
        public int MeasureParamId
        {
            get {
                return this.fMeasureParamId;
            }
            set {
                SetPropertyValue<int>("MeasureParamId", ref this.fMeasureParamId, value);
            }
        }

        public bool Multiply
        {
            get {
                return this.fMultiply;
            }
            set {
                SetPropertyValue<bool>("Multiply", ref this.fMultiply, value);
            }
        }

        public double Size
        {
            get {
                return this.fSize;
            }
            set {
                SetPropertyValue<double>("Size", ref this.fSize, value);
            }
        }

        /// <summary>
        /// Despite its name, this property holds a DbVdMeasureUnit object, not an int; XPO writes
        /// that object's Id into IDMeasureUnit, and a null reference is stored as an empty column.
        /// </summary>
        [PersistentAttribute("IDMeasureUnit")]
        [AssociationAttribute("MeasureUnitReferencesMeasureUnit")]
        public DbVdMeasureUnit MeasureUnitId
        {
            get {
                return this.fMeasureUnitId;
            }
            set {
                SetPropertyValue<DbVdMeasureUnit>("MeasureUnitId", ref this.fMeasureUnitId, value);
            }
        }

        /// <summary>
        /// The collection is loaded on first access with the units whose MeasureUnitId is this
        /// object. Its association name must match the one on MeasureUnitId exactly, or XPO cannot
        /// pair the two ends.
        /// </summary>
        [AssociationAttribute("MeasureUnitReferencesMeasureUnit")]
        public XPCollection<DbVdMeasureUnit> MeasureUnitCollection
        {
            get {
                return GetCollection<DbVdMeasureUnit>("MeasureUnitCollection");
            }
        }
    }
}
