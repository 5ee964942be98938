using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Базовый класс ответа
    /// </summary>
    public abstract class ResponseBase
    {
        /// <summary>
        /// Adds nothing by default; derived responses that have content override this.
        /// </summary>
        public virtual XElement ToXml(XElement xElement)
        {
            return xElement;
        }

        /// <summary>
        /// Заполнение объекта из Xml
        /// </summary>
        public virtual void OnFromXml(XElement xElement)
        {
        }
    }
}
