using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace ObvaTo.Data
{
    /// <summary>
    /// Класс для работы с сериализацией и десериализацией из XML
    /// </summary>
    public static class XML
    {
        /// <summary>
        /// Функция для сериализации объекта в XML.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string Serialize(object o)
        {
            // Returns an empty string on any failure, including a null o.
            string s = "";
            try
            {
                XmlSerializer serializer = new XmlSerializer(o.GetType());
                using (var stream = new MemoryStream())
                {
                    using (var sw = new StreamWriter(stream))
                    {
                        // Characters XML 1.0 does not allow (e.g. '\f' between data event fields) are written as
                        // character references; Deserialize reads them back.
                        serializer.Serialize(System.Xml.XmlWriter.Create(sw, new System.Xml.XmlWriterSettings { CheckCharacters = false }), o);
                        s = Encoding.UTF8.GetString(stream.ToArray());
                        sw.Close();
                        stream.Close();
                    }
                }
            }
            catch
            { }
            return s;
        }

        /// <summary>
        /// Функция для десериализации XML в объект.
        /// </summary>
        /// <typeparam name="T">Класс объекта</typeparam>
        /// <param name="str">Строка с данными XML</param>
        /// <returns>Если строка содержит не корректные данные, будет возвращен новый объект без данных.</returns>
        public static T Deserialize<T>(string str) where T : class, new()
        {
            try
            {
                // The input is encoded as UTF-8. Null input, malformed XML or a root that does not
                // match T all give a fresh T with default values, so a failure looks the same as
                // an empty object.
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(str)))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    T t = (T)serializer.Deserialize(System.Xml.XmlReader.Create(stream, new System.Xml.XmlReaderSettings { CheckCharacters = false }));
                    stream.Close();
                    return t;
                }
            }
            catch
            {
                return new T();
            }
        }
    }
}
