/*
 * Computes and exports the protection block of a protocol. Prepare sets the vendor fields, joins
 * the header's DATAFROM, DATATO, TYPE and SERIAL elements, the data's sum element and a constant,
 * converts that text to code page 1251 bytes and stores CryptHelper's hash of them in HASH. ToXml
 * writes each non-null field as a child of AV_HASH. Prepare reads the header and data through
 * their own ToXml, so both must be prepared first, as AV_PROTOCOL.Prepare does.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Объект, содержащий защиту данных
    /// </summary>
    internal class AV_HASH
    {
        // элементы структуры
        string VENDOR = string.Empty;
        string VENDOR_SOFT = string.Empty;
        string VENDOR_HASH = string.Empty;
        string HASH = string.Empty;
        string SALT = string.Empty;
        /// <summary>
        /// Appended last to the hashed text, so changing it changes every hash produced.
        /// </summary>
        const string salt = "<SALT_PLACEHOLDER>";
        /// <summary>
        /// экспорт в XML
        /// </summary>
        internal object ToXml()
        {
            XElement el = null;
            el = new XElement("AV_HASH");
            // Fields start as empty strings, so unset ones still appear as empty elements; only
            // null drops one.
            if (VENDOR != null)
            {
                el.Add(new XElement("VENDOR", VENDOR));
            }
            if (VENDOR_SOFT != null)
            {
                el.Add(new XElement("VENDOR_SOFT", VENDOR_SOFT));
            }
            if (VENDOR_HASH != null)
            {
                el.Add(new XElement("VENDOR_HASH", VENDOR_HASH));
            }
            if (HASH != null)
            {
                el.Add(new XElement("HASH", HASH));
            }
            if (SALT != null)
            {
                el.Add(new XElement("SALT", SALT));
            }
            return el;
        }

        /// <summary>
        /// подготовка структуры из объектов системы
        /// </summary>
        internal void Prepare(VspDataSessionBase session, AV_HEADER header, AV_DATA data)
        {
            VENDOR = "АО Образец";
            VENDOR_SOFT = "Образец ПК " + VspGlobal.ProductVersion.ToString();
            XElement hdr = header.ToXml();
            XElement sum = data.SUM.ToXml();
            
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Element returns null when the header omitted that child, for example DATAFROM left
            // at MinValue, and that child then adds nothing to the text.
            sb.Append(hdr.Element("DATAFROM")?.ToString());
            sb.Append(hdr.Element("DATATO")?.ToString());
            sb.Append(hdr.Element("TYPE")?.ToString());
            sb.Append(hdr.Element("SERIAL")?.ToString());
            // DisableFormatting writes the sum on one line without indentation, so layout
            // whitespace does not enter the hashed text.
            sb.Append(sum.ToString(SaveOptions.DisableFormatting));
            sb.Append(salt);

            byte[] data1 = System.Text.Encoding.Unicode.GetBytes(sb.ToString());
            // Characters that code page 1251 cannot represent are replaced by the encoding's
            // fallback before hashing.
            data1 = System.Text.Encoding.Convert(System.Text.Encoding.Unicode, System.Text.Encoding.GetEncoding(1251), data1);

            HASH = ObvaTo.CryptHelper.GetHashFromBytes(data1);
        }
    }
}
