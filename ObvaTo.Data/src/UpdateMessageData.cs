/*
 * Carries a status change for one system message, identified by a key built from a message object
 * and a code, together with optional receive and event times, an optional error, a source type and
 * a force-add flag. ToXml writes it as an UpdateMessageData element with MessageObject and Code
 * child elements and attributes, and FromXml reads the same shape back. MessageObject and Code are
 * read through Key on every access. The explicit ISystemMessageObject and ISystemMessageCode
 * members forward to those two parts, so Key must be set before any of them is used.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Данные для обновления сообщения.
    /// </summary>
    public class UpdateMessageData : ISystemMessageObject, ISystemMessageCode
    {
        /// <summary>
        /// Ключ
        /// </summary>
        public SystemMessageKey Key { get; set; }

        /// <summary>
        /// Объект
        /// </summary>
        public SystemMessageObject MessageObject
        {
            // Key is not copied here, so the result follows any later assignment to Key. A null
            // Key makes this getter throw NullReferenceException.
            get { return Key.MessageObject; }
        }

        /// <summary>
        /// Код
        /// </summary>
        public SystemMessageCode Code
        {
            get { return Key.Code; }
        }

        /// <summary>
        /// Статус
        /// </summary>
        public SystemMessageStatusEnum Status { get; set; }

        /// <summary>
        /// Время принятия
        /// </summary>
        public DateTime? TimeReceivedUtc { get; set; }

        /// <summary>
        /// Время события
        /// </summary>
        public DateTime? TimeEvent { get; set; }

        /// <summary>
        /// Ошибка
        /// </summary>
        public ErrorEnum? Error { get; set; }

        /// <summary>
        /// Тип источника сообщения
        /// </summary>
        public SystemMessageSourceTypeEnum SourceType { get; set; }

        /// <summary>
        /// Добавить новое сообщение при обработке, если такого не существует или сообщение является активным
        /// </summary>
        public bool ForceAddMessage { get; set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        private UpdateMessageData()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="key">Ключ</param>
        /// <param name="status">Статус</param>
        public UpdateMessageData(SystemMessageKey key, SystemMessageStatusEnum status)
        {
            // The times and Error stay null, SourceType keeps its default value and
            // ForceAddMessage stays false until the caller sets them.
            Key = key;
            Status = status;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="messageObject">Объект</param>
        /// <param name="code">Код</param>
        /// <param name="status">Статус</param>
        public UpdateMessageData(SystemMessageObject messageObject, SystemMessageCode code, SystemMessageStatusEnum status)
        {
            // Builds the key from its two parts, so this constructor and the one taking a key end
            // up with the same state.
            Key = new SystemMessageKey(messageObject, code);
            Status = status;
        }

        /// <summary>
        /// Выводит в формат XML.
        /// </summary>
        /// <returns></returns>
        public XElement ToXml()
        {
            var xobject = new XElement("UpdateMessageData");
            // FromXml looks these child elements up by the same names, "MessageObject" and "Code",
            // so a name changed here must be changed there too.
            xobject.Add(MessageObject.ToXml("MessageObject"));
            xobject.Add(Code.ToXml("Code"));
            // The enum is written as its integer value. Renumbering members changes the output and
            // how older XML is read, but renaming them does not.
            xobject.Add(new XAttribute("Status", ((int)Status).ToString()));
            if (TimeReceivedUtc.HasValue)
            {
                // The format has whole seconds and no time zone, so 14:05:09.750 is written as
                // 14:05:09. ParseExact later returns a DateTime of unspecified kind, without the
                // milliseconds.
                xobject.Add(new XAttribute("TimeReceivedUtc",
                    TimeReceivedUtc.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            }
            if (TimeEvent.HasValue)
            {
                xobject.Add(new XAttribute("TimeEvent",
                    TimeEvent.Value.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            }
            // Each optional value is written only when it has a value. FromXml leaves the property
            // null when the attribute is absent.
            if (Error.HasValue)
            {
                xobject.Add(new XAttribute("Error", ((int)Error.Value).ToString()));
            }
            // SourceType is always written, but FromXml treats this attribute as optional and
            // casts it through short.
            xobject.Add(new XAttribute("Source", ((int)SourceType).ToString()));
            // bool.ToString gives "True" or "False", and bool.Parse reads either back.
            xobject.Add(new XAttribute("ForceAddMessage", ForceAddMessage.ToString()));

            return xobject;
        }

        /// <summary>
        /// Создает объект из формата XML
        /// </summary>
        /// <param name="xObject"></param>
        /// <returns></returns>
        public static UpdateMessageData FromXml(XElement xObject)
        {
            // The name is compared with a namespace-less XName, so an element with this local name
            // but inside a namespace is rejected. The exception message is the local name.
            if (xObject.Name != "UpdateMessageData")
            {
                throw new ArgumentException(xObject.Name.LocalName);
            }
            // Uses the private constructor, then sets Key before anything reads MessageObject or
            // Code.
            var item = new UpdateMessageData();
            item.Key = new SystemMessageKey(
                SystemMessageObject.FromXml(xObject.Element("MessageObject")),
                SystemMessageCode.FromXml(xObject.Element("Code")));

            // Status is required. A missing attribute leads to NullReferenceException, and
            // non-numeric text leads to FormatException.
            item.Status = (SystemMessageStatusEnum)int.Parse(xObject.Attribute("Status").Value);

            string value;
            // Each optional attribute is parsed only when TryGetAttributeValue reports it.
            // Otherwise the property keeps its default value.
            if (xObject.TryGetAttributeValue("TimeReceivedUtc", out value))
            {
                item.TimeReceivedUtc = DateTime.ParseExact(value,
                    "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (xObject.TryGetAttributeValue("TimeEvent", out value))
            {
                item.TimeEvent = DateTime.ParseExact(value,
                    "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (xObject.TryGetAttributeValue("Error", out value))
            {
                item.Error = (ErrorEnum)int.Parse(value);
            }
            if (xObject.TryGetAttributeValue("Source", out value))
            {
                // The parsed int is narrowed to short before it is cast to the enum.
                item.SourceType = (SystemMessageSourceTypeEnum)(short)int.Parse(value);
            }
            // ForceAddMessage is required, so XML without it fails here.
            item.ForceAddMessage = bool.Parse(xObject.Attribute("ForceAddMessage").Value);

            return item;
        }

        /// <summary>
        /// These members forward to MessageObject's own ISystemMessageObject implementation, which
        /// is read through Key each time.
        /// </summary>
        SystemMessageObjectTypeEnum ISystemMessageObject.ObjectType
        {
            get { return ((ISystemMessageObject)MessageObject).ObjectType; }
        }
        int ISystemMessageObject.ObjectId
        {
            get { return ((ISystemMessageObject)MessageObject).ObjectId; }
        }

        /// <summary>
        /// Getters and setters forward to the ISystemMessageCode view of Code, which is fetched
        /// from Key on each call. Nothing is stored in this class.
        /// </summary>
        SystemMessageTypeEnum ISystemMessageCode.Type
        {
            get
            {
                return ((ISystemMessageCode)Code).Type;
            }
            set
            {
                ((ISystemMessageCode)Code).Type = value;
            }
        }

        string ISystemMessageCode.EventGroup
        {
            get
            {
                return ((ISystemMessageCode)Code).EventGroup;
            }
            set
            {
                ((ISystemMessageCode)Code).EventGroup = value;
            }
        }

        short ISystemMessageCode.Code
        {
            get
            {
                return ((ISystemMessageCode)Code).Code;
            }
            set
            {
                ((ISystemMessageCode)Code).Code = value;
            }
        }

        short? ISystemMessageCode.ScopeSystemType
        {
            get
            {
                return ((ISystemMessageCode)Code).ScopeSystemType;
            }
            set
            {
                ((ISystemMessageCode)Code).ScopeSystemType = value;
            }
        }

        byte? ISystemMessageCode.ScopeChannelType
        {
            get
            {
                return ((ISystemMessageCode)Code).ScopeChannelType;
            }
            set
            {
                ((ISystemMessageCode)Code).ScopeChannelType = value;
            }
        }

        byte? ISystemMessageCode.ScopeChannelNumber
        {
            get
            {
                return ((ISystemMessageCode)Code).ScopeChannelNumber;
            }
            set
            {
                ((ISystemMessageCode)Code).ScopeChannelNumber = value;
            }
        }

        bool? ISystemMessageCode.ScopeChannelIsExclude
        {
            get
            {
                return ((ISystemMessageCode)Code).ScopeChannelIsExclude;
            }
            set
            {
                ((ISystemMessageCode)Code).ScopeChannelIsExclude = value;
            }
        }
    }
}
