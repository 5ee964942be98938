/*
 * Converts a modem pool between three forms: an XML element named ModemPool with Id, SystemNodeId
 * and optional Name attributes, the plain object, and the database record DbModemPool. ToXml and
 * FromXml are inverse for all three fields, while FromDb copies the values and takes only the Id
 * of the linked system node.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Пул модемов в представлении для сериализации (как SipAccountDef и ModemDef):
    /// элемент "ModemPool" с атрибутами Id, SystemNodeId, Name.
    /// </summary>
    public class ModemPoolDef
    {
        public int Id;
        public int SystemNodeId;
        public string Name;

        public XElement ToXml()
        {
            var xObject = new XElement(XName.Get("ModemPool"));
            xObject.Add(new XAttribute(XName.Get("Id"), Id.ToString()));
            xObject.Add(new XAttribute(XName.Get("SystemNodeId"), SystemNodeId.ToString()));
            // A null Name writes no attribute, and FromXml then leaves Name null, so null survives
            // the round trip.
            if (Name != null)
                xObject.Add(new XAttribute(XName.Get("Name"), Name));
            return xObject;
        }

        public static ModemPoolDef FromXml(XElement xObject)
        {
            if (xObject.Name != XName.Get("ModemPool"))
                throw new ArgumentException(xObject.Name.LocalName);
            var obj = new ModemPoolDef();
            XAttribute xAttr;
            // Absent attributes keep the defaults: Id and SystemNodeId stay 0 and Name stays null.
            if ((xAttr = xObject.Attribute(XName.Get("Id"))) != null)
                obj.Id = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute(XName.Get("SystemNodeId"))) != null)
                obj.SystemNodeId = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute(XName.Get("Name"))) != null)
                obj.Name = xAttr.Value;
            return obj;
        }

        /// <summary>Null для пустой записи.</summary>
        public static ModemPoolDef FromDb(DbModemPool dbModemPool)
        {
            if (dbModemPool == null)
                return null;
            return new ModemPoolDef
            {
                Id = dbModemPool.Id,
                SystemNodeId = dbModemPool.SystemNodeId?.Id ?? 0,
                Name = dbModemPool.Name,
            };
        }
    }
}
