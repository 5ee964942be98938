using DevExpress.Xpo;
using ObvaTo.Services;

namespace ObvaTo.Map
{
    static class VspSelectedDataExtensions
    {
        /// <summary>
        /// The one selected (dragged) object if it is a T, as the object of the given session.
        /// </summary>
        public static bool TryGetSingleObject<T>(this VspSelectedData data, Session session, out T value) where T : XPBaseObject
        {
            value = data.SingleObject is T obj ? session.GetObjectByKey<T>(obj.Session.GetKeyValue(obj)) : null;
            return value != null;
        }
    }
}
