/*
 * Converts one equipment-list record between an object source, in-memory Id and Name values, and
 * the attributes of an XML element. OnFromObject copies both values from a database record,
 * OnToXml writes them as attributes, and OnFromXml reads them back using the same two attribute
 * keys, so an entry can round-trip through XML. The setters are private, so only these overrides
 * and the fields change the values after construction.
 */
using System; 
using System.Xml.Linq;
 
using ObvaTo.Data; 
 
namespace EquipLists 
{ 
    [VspContentIdent("EquipList")]
    class EquipListEntry : ArchiveQuery 
    { 
        #region Properties 
        
        int id;
        public int Id 
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return id; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { id = value; }
        } 

        string name;
        public string Name 
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return name; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { name = value; }
        }

        #endregion

        #region Constructors 

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EquipListEntry() {
		} 
 
        #endregion 

        #region Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnToXml(XElement element)
        {
            // Id is always written, even when it still holds the default 0.
            element.Add(new XAttribute(StringTable.LkLDsFplfc(40), Id.ToString()));
            // A null Name writes no attribute, so reading that XML back leaves Name unset (null)
            // rather than empty.
            if (Name != null)
                element.Add(new XAttribute(StringTable.LkLDsFplfc(48), Name));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnFromXml(XElement element)
        {
            XAttribute a;

            // A missing attribute leaves the current value in place; a present but non-numeric Id
            // makes int.Parse throw FormatException.
            if ((a = element.Attribute(StringTable.LkLDsFplfc(40))) != null)
                Id = int.Parse(a.Value);
            if ((a = element.Attribute(StringTable.LkLDsFplfc(48))) != null)
                Name = a.Value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnFromObject(object source)
        {
            // The direct cast throws InvalidCastException if source is any other type, and a null
            // source fails at o.Id with NullReferenceException.
            ObvaTo.Data.SpDef.DbEquipList o = (ObvaTo.Data.SpDef.DbEquipList)source;
            Id = o.Id;
            Name = o.Name;
        }

        #endregion 
    } 
} 
