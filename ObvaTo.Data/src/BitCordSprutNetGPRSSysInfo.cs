using System.Xml.Linq;
using ObvaTo.Data.Adapters;

namespace ObvaTo.Data;

/// <summary>
/// Системная информация адаптера связи БитКорд СпрутNet.
/// </summary>
public class BitCordSprutNetGPRSSysInfo : AdapterSysInfo
{
    /// <summary>
    /// Имя XML элемента, в котором хранится системная информация адаптера.
    /// </summary>
    public const string XmlName = "BitCordSprutNetGPRSSysInfo";
    public string imei = string.Empty!;
    public string rssi = string.Empty!;

    public override ConnectionAdapterKey GetConnectionAdapterKey()
    {
        // Only imei identifies the adapter; rssi is stored in XML but never takes part in the key.
        return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.BitCordSprutNet, imei, null);
    }

    /// <summary>
    /// Преобразует системную информацию в XML-документ.
    /// </summary>
    /// <returns>Объект XML-документа, содержащий системную информацию.</returns>
    public XElement ToXml()
    {
        var xObject = new XElement(XmlName);
        xObject.Add(new XElement(nameof(imei), imei));
        xObject.Add(new XElement(nameof(rssi), rssi));
        return xObject;
    }

    /// <summary>
    /// Создает системную информацию из XML-документа.
    /// </summary>
    /// <param name="xObject">Объект XML-документа.</param>
    /// <returns>Объект системной информации, созданную из XML-документа.</returns>
    /// <exception cref="ArgumentException">Выбрасывается, когда имя XML-элемента не соответствует <see cref="BitCordSprutNetGPRSSysInfo.XmlName"/>.</exception>
    public static BitCordSprutNetGPRSSysInfo FromXml(XElement xObject)
    {
        if (xObject.Name != XmlName) {
            throw new ArgumentException(xObject.Name.LocalName);
        }

        var sysInfo = new BitCordSprutNetGPRSSysInfo();
        // Both imei and rssi elements are required; either one missing throws
        // NullReferenceException.
        sysInfo.imei = xObject.Element(nameof(imei))!.Value;
        sysInfo.rssi = xObject.Element(nameof(rssi))!.Value;
        return sysInfo;
    }
}
