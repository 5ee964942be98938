/*
 * Base class for external data objects: it carries the owning connection, the shared ExternalData
 * set, an optional parent, and selection, save and error state. The static factories build an
 * instance with the parameterless constructor. They assign Data, and Parent where given, before
 * calling the virtual OnFromXml or OnFromObject hook, so subclass hooks can resolve related
 * objects through Data.
 */
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.External
{
    public class ExternalDataObject : VspContent
    {
        public ExternalConnectionBase Owner { get; set; }
        public ExternalData Data { get; set; }
        internal ExternalDataObject Parent { get; set; }

        public bool IsSelected { get; set; }
        internal bool IsSaved { get; set; }
        public ErrorEnum Error { get; set; }
        public string ErrorText { get; set; }
        public object Tag { get; set; }

        public object InternalObject { get; set; }

        /// <summary>
        /// Error starts at -1 cast to the enum, not at the enum's zero default.
        /// </summary>
        protected ExternalDataObject() { this.Error = (ErrorEnum)(-1); }

        protected override void OnToXml(XElement xObject) { }

        protected override void OnFromXml(XElement xObject) { }

        protected virtual void OnFromObject(object obj, params object[] caches) { }


        /// <summary>
        /// Data must be assigned before the hook runs because subclass hooks look up referenced
        /// objects by id in Data's collections.
        /// </summary>
        public static T FromXml<T>(ExternalData externalData, XElement xObject) where T : ExternalDataObject, new()
        {
            T obj = new T();
            obj.Data = externalData;
            obj.OnFromXml(xObject);
            return obj;
        }


        public static T FromXml<T>(ExternalData externalData, XElement xObject, ExternalDataObject parent) where T : ExternalDataObject, new()
        {
            T obj = new T();
            obj.Data = externalData;
            obj.Parent = parent;
            obj.OnFromXml(xObject);
            return obj;
        }


        /// <summary>
        /// The caches array goes to the hook unchanged; this class does not read it.
        /// </summary>
        public static T FromObject<T>(ExternalData externalData, object obj, params object[] caches) where T : ExternalDataObject, new()
        {
            T eDataObject = new T();
            eDataObject.Data = externalData;
            eDataObject.OnFromObject(obj, caches);
            return eDataObject;
        }
    }
}
