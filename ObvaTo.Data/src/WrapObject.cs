/*
 * Holds any object together with loaded, changed and removed flags. Loading and saving are empty
 * virtual methods left to subclasses, and only subclasses can set IsDataLoaded. Delete acts only
 * when the wrapped object is an XPO object.
 */
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class WrapObject
    {
        public WrapObject(object obj)
        {
            Object = obj;
        }

        public object Object { get; protected set; }

        public bool IsDataLoaded { get; protected set; }

        public bool IsChanged { get; set; }

        public virtual bool IsRemoved { get; set; }

        public virtual void LoadData(Session session)
        {
        }

        public virtual void Delete()
        {
            if (Object != null && Object is XPBaseObject)
                ((XPBaseObject)Object).Delete();
        }
    }

    public class WrapObjectEx : WrapObject
    {
        public WrapObjectEx(object obj)
            : base(obj) { }

        public virtual void SaveData(Session session, bool saveAs, params object[] args)
        {
        }
    }
}
