/*
 * Gives every configuration element a name that is written to and read from the "Name" attribute
 * of its XML element.
 */
using System.Xml.Linq;

using ObvaTo.Services;

namespace ObvaTo.Forms
{
  /// <summary>Базовый класс для элементов конфигурации.</summary>
  public abstract class ConfigurationElement : VspContent
  {
    /// <summary>Конструктор.</summary>
    public ConfigurationElement()
    {
    }

    /// <summary>Конструктор.</summary>
    public ConfigurationElement(string name)
    {
      this.Name = name;
    }

    /// <summary>Название.</summary>
    public string Name { get; internal set; }

    protected override void OnToXml(XElement xObject)
    {
      // Name must be set before serialising, because an XAttribute cannot be built with a null
      // value.
      xObject.Add(new XAttribute("Name", this.Name));
    }

    protected override void OnFromXml(XElement xObject)
    {
      // The element must carry a "Name" attribute, otherwise Attribute returns null and reading
      // Value throws.
      this.Name = xObject.Attribute("Name").Value;
    }
  }
}
