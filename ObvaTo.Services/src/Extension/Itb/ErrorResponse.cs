using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
    /// <summary>
    /// Сообщение об ошибке
    /// </summary>
    public class ErrorResponse : ResponseBase
    {
        /// <summary>
        /// Корневой тег XML объекта
        /// </summary>
        public const string RootName = "ErrorResponse";

        /// <summary>
        /// Код ошибки
        /// </summary>
        public int ErrorCode;
        /// <summary>
        /// Текст ошибки
        /// </summary>
        public string ErrorString;        
        /// <summary>
        /// Конструктор сообщения об ошибке
        /// </summary>
        public ErrorResponse() : base() { }
        /// <summary>
        /// Конструктор сообщения об ошибке
        /// </summary>
        /// <param name="code">Код ошибки</param>
        public ErrorResponse(int code) : base() { ErrorCode = code; }
        /// <summary>
        /// Конструктор сообщения об ошибке
        /// </summary>
        /// <param name="code">Код ошибки</param>
        /// <param name="error">Текст ошибки</param>
        public ErrorResponse(int code, string error) : base() { ErrorCode = code; ErrorString = error; }
        #region XML
        /// <summary>
        /// Метод формирует холст XML
        /// </summary>
        /// <returns></returns>        
        public override string ToString()
        {
            XNamespace xmlns = XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance");

            XDeclaration declaration = new XDeclaration("1.0", "utf-16", null);
            XElement xRoot = new XElement(RootName);
            xRoot.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
            xRoot.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
            // ErrorCode is always written, so a code of 0 still appears as ErrorCode="0".
            xRoot.Add(new XAttribute("ErrorCode", ErrorCode));
            // A null or whitespace-only error text is left out entirely.
            if (!StringHelper.IsNullOrWhiteSpace(ErrorString))
                xRoot.Add(new XAttribute("ErrorText", ErrorString));
            XDocument doc = new XDocument(declaration, xRoot);

            return doc.ToStringWithDeclaration();
        }

        /// <summary>
        /// Метод парсит переданный XML-пакет
        /// </summary>
        /// <param name="strResponse"></param>
        /// <returns></returns>
        public static ErrorResponse Parse(string strResponse)
        {
            ErrorResponse response;
            try
            {
                XElement xRoot = XElement.Parse(strResponse);
                if (xRoot.Name != RootName)
                    return null;

                response = new ErrorResponse();

                // Parse reads the ErrorText attribute written by ToString, and also accepts an
                // attribute named ErrorString.
                if (xRoot.Attribute("ErrorCode") != null)
                    response.ErrorCode = int.Parse(xRoot.Attribute("ErrorCode").Value);

                if (xRoot.Attribute("ErrorText") != null)
                    response.ErrorString = xRoot.Attribute("ErrorText").Value;
                else if (xRoot.Attribute("ErrorString") != null)
                    response.ErrorString = xRoot.Attribute("ErrorString").Value;
            }
            catch
            {
                return null;
            }
            return response;
        }
        #endregion XML
    }
}
