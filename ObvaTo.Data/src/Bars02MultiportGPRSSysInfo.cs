using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data;

/// <summary>
/// Системная информация адаптера связи БАРС 02.
/// </summary>
public class Bars02MultiportGPRSSysInfo : AdapterSysInfo
{
    /// <summary>
    /// Имя XML элемента, в котором хранится системная информация адаптера.
    /// </summary>
    public const string XmlName = "Bars02MultiportGPRSSysInfo";
    public string AdapterId = string.Empty;

    public override ConnectionAdapterKey GetConnectionAdapterKey()
    {
        // The adapter key is built from AdapterId alone, so two instances with the same id map to
        // one adapter.
        return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.Bars02MultiportGPRS, AdapterId, null);
    }

    /// <summary>
    /// Преобразует системную информацию в XML-документ.
    /// </summary>
    /// <returns>Объект XML-документа, содержащий системную информацию.</returns>
    public XElement ToXml()
    {
        var xObject = new XElement(XmlName);
        xObject.Add(new XElement(nameof(AdapterId), AdapterId));
        return xObject;
    }

    /// <summary>
    /// Создает системную информацию из XML-документа.
    /// </summary>
    /// <param name="xObject">Объект XML-документа.</param>
    /// <returns>Объект системной информации, созданную из XML-документа.</returns>
    /// <exception cref="ArgumentException">Выбрасывается, когда имя XML-элемента не соответствует <see cref="Bars02MultiportGPRSSysInfo.XmlName"/>.</exception>
    public static Bars02MultiportGPRSSysInfo FromXml(XElement xObject)
    {
        // Only the element name is checked; the namespace must be empty to match XmlName.
        if (xObject.Name != XmlName) {
            throw new ArgumentException(xObject.Name.LocalName);
        }

        var sysInfo = new Bars02MultiportGPRSSysInfo();
        // A missing AdapterId element throws NullReferenceException here rather than
        // ArgumentException.
        sysInfo.AdapterId = xObject.Element(nameof(AdapterId))!.Value;
        return sysInfo;
    }
}
