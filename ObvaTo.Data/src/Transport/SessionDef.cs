/*
 * Converts one transport-service session record to and from a "Session" XML element, so a list of
 * sessions can travel as XML. ToXml always writes the four integer fields and writes each string
 * field only when it is not null. FromXml reads the same attributes back and leaves any missing
 * one at its default (0 or null), so the two methods round-trip each other.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data.Transport
{
    /// <summary>
    /// Состояние сессии транспортного сервиса для клиента (список сессий): элемент "Session".
    /// </summary>
    public class SessionDef
    {
        /// <summary>
        /// Written as its integer value rather than its name and read back by casting the parsed
        /// integer, so both sides depend on the enum's numeric values.
        /// </summary>
        public SessionType SessionType;
        public int SessionId;
        public int GroupConnectionId;
        /// <summary>Прибор, с которым сессия работает сейчас (0 - нет).</summary>
        public int EquipId;
        /// <summary>Текст состояния сессии.</summary>
        public string SessionState;
        /// <summary>Описание соединения и последовательный порт сессии.</summary>
        public string ConnectionPort;
        public string SerialPort;

        public XElement ToXml()
        {
            var xObject = new XElement("Session");
            xObject.Add(new XAttribute(nameof(SessionType), (int)SessionType));
            xObject.Add(new XAttribute(nameof(SessionId), SessionId));
            xObject.Add(new XAttribute(nameof(GroupConnectionId), GroupConnectionId));
            xObject.Add(new XAttribute(nameof(EquipId), EquipId));
            // A null string is left out rather than written as an empty attribute, so FromXml gets
            // null back instead of an empty string.
            if (SessionState != null)
                xObject.Add(new XAttribute(nameof(SessionState), SessionState));
            if (ConnectionPort != null)
                xObject.Add(new XAttribute(nameof(ConnectionPort), ConnectionPort));
            if (SerialPort != null)
                xObject.Add(new XAttribute(nameof(SerialPort), SerialPort));
            return xObject;
        }

        public static SessionDef FromXml(XElement xObject)
        {
            // Any other element name is rejected, and the exception message is that name.
            if (xObject.Name != "Session")
                throw new ArgumentException(xObject.Name.LocalName);
            var result = new SessionDef();
            XAttribute xAttribute;
            if ((xAttribute = xObject.Attribute(nameof(SessionType))) != null)
                result.SessionType = (SessionType)int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(SessionId))) != null)
                result.SessionId = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(GroupConnectionId))) != null)
                result.GroupConnectionId = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(EquipId))) != null)
                result.EquipId = int.Parse(xAttribute.Value);
            if ((xAttribute = xObject.Attribute(nameof(SessionState))) != null)
                result.SessionState = xAttribute.Value;
            // ?.Value yields null when the attribute is absent, which matches what ToXml leaves
            // out.
            result.ConnectionPort = xObject.Attribute(nameof(ConnectionPort))?.Value;
            result.SerialPort = xObject.Attribute(nameof(SerialPort))?.Value;
            return result;
        }
    }
}
