using System;
using System.Xml.Linq;


namespace ObvaTo.Data
{
  /// <summary>
  /// Информация, необходимая для подключения канала "LoRaVegaServer"
  /// </summary>
  public class LoRaVegaServerSysInfo : Adapters.AdapterSysInfo
  {
    /// <summary>
    /// "System.xml": Ключ XML-объекта
    /// </summary>
    public const string XmlName = "LoRaVegaServerSysInfo";

    /// <summary>
    /// Id адаптера
    /// </summary>
    public string AdapterId = string.Empty;

    /// <summary>
    /// Получить ключ адаптера
    /// </summary>
    public override ConnectionAdapterKey GetConnectionAdapterKey()
    {
      // The adapter key is identified by AdapterId alone, and the third key part is null.
      return new ConnectionAdapterKey(ConnectionAdapterGroupEnum.LoRaVegaServer, AdapterId, null);
    }

    /// <summary>
    /// "System.xml": Получить XML-объект
    /// </summary>
    public XElement ToXml()
    {
      XElement xObject = new XElement(XmlName);

      xObject.Add(new XElement("AdapterId", AdapterId.ToString()));

      return xObject;
    }

    /// <summary>
    /// "System.xml": Создать из XML-объекта
    /// </summary>
    public static LoRaVegaServerSysInfo FromXml(XElement xObject)
    {
      // Checks the whole element name, namespace included, against XmlName; any other element
      // throws with its local name.
      if(xObject.Name != XmlName)
      {
        throw new ArgumentException(xObject.Name.LocalName);
      }

      LoRaVegaServerSysInfo res = new LoRaVegaServerSysInfo()
      {
        AdapterId = xObject.Element("AdapterId").Value,
      };

      return res;
    }
  }
}
