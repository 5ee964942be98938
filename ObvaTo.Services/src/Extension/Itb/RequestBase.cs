/*
 * Base for request objects that carry Login and Password credentials. It gives subclasses a
 * default XML write and read of those two fields, plus a hook listing metering point keys that
 * returns null unless overridden.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Базовый класс запроса
    /// </summary>
    public abstract class RequestBase
    {
        /// <summary>
        /// Логин
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        public string Password { get; set; }

        public object Tag { get; set; }

        public virtual XElement ToXml(XElement xElement)
        {
            // A null Login or Password still produces an element, just an empty one.
            xElement.Add(new XElement("Login", Login));
            xElement.Add(new XElement("Password", Password));

            return xElement;
        }

        /// <summary>
        /// Заполнение объекта из Xml
        /// </summary>
        public virtual void OnFromXml(XElement xElement)
        {
            // Each value is assigned only when TryGetElementValue reports success, so a missing
            // element leaves the current value in place.
            if (xElement.TryGetElementValue("Login", out string value))
            {
                Login = value;
            }

            if (xElement.TryGetElementValue("Password", out value))
            {
                Password = value;
            }
        }

        /// <summary>
        /// Список ключей точек учёта
        /// </summary>
        public virtual IEnumerable<IMeteringPointKey> GetMeteringPoints()
        {
            // Callers must handle null here, since only overriding subclasses return a sequence.
            return null;
        }
    }
}
