using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace ObvaTo.Data
{
  public abstract class VspContent
  {
    public const string Request = "Request:Base";
    public const string Response = "Response:Base";

    public static ReadOnlyDictionary<string, System.Type> TypedContents { get; private set; }

    static Dictionary<string, System.Type> contentKnowTypes = new Dictionary<string, System.Type>();

    static VspContent()
    {
      TypedContents = new ReadOnlyDictionary<string, System.Type>(contentKnowTypes);

      RegisterContent(typeof(VspContentRequest));
      RegisterContent(typeof(VspContentResponse));
    }

    static VspContentIdentAttribute getIdent(System.Type c)
    {
      return c.GetCustomAttributes(typeof(VspContentIdentAttribute), true)
        .FirstOrDefault() as VspContentIdentAttribute;
    }

    /// <summary>
    /// Получение типа контента по элеименту XML
    /// </summary>
    /// <param name="xObject"></param>
    /// <returns></returns>
    public static System.Type GetContentObjectType(XElement xObject)
    {
      var xType = xObject.Attribute("type");
      if (xType == null)
        return null;

      var contentName = $"{xObject.Name.LocalName}:{xType.Value}";
      System.Type type;
      // The lookup key is rebuilt as "tag:type", e.g. <Response type="Base"> gives
      // "Response:Base", so it must match the attribute Id exactly, including case.
      if (!contentKnowTypes.TryGetValue(contentName, out type))
        return null;

      return type;
    }

    public static void RegisterContent(System.Type type)
    {
      var contentInfo = getIdent(type);
      // Types whose Id has no text after the colon are skipped and can never be found by tag.
      if (contentInfo != null && !StringHelper.IsNullOrWhiteSpace(contentInfo.TypeName))
      {
        // Dictionary.Add throws on a duplicate Id, so each Id may be registered only once through
        // RegisterContent.
        contentKnowTypes.Add(contentInfo.Id, type);
      }
    }

    public static void CollectContents(Assembly[] assemblies)
    {
      foreach (var assembly in assemblies)
        foreach (var type in assembly.GetTypes())
        {
          // Only subclasses are considered, so the base class itself is never registered here.
          if (!type.IsSubclassOf(typeof(VspContent)))
            continue;

          var attr = type.GetCustomAttributes(typeof(VspContentIdentAttribute), true)
            .FirstOrDefault() as VspContentIdentAttribute;
          if (attr != null && !StringHelper.IsNullOrWhiteSpace(attr.TypeName) && !contentKnowTypes.ContainsKey(attr.Id))
          {
            // Ids that are already registered, such as those of the two base classes, are skipped
            // and keep their first registered type.
            contentKnowTypes.Add(attr.Id, type);
          }
        }
    }

    public VspContentIdentAttribute Ident => getIdent(GetType());

    protected abstract void OnToXml(XElement xObject);
    protected abstract void OnFromXml(XElement xObject);

    public XElement ToXml()
    {
      var attr = getIdent(GetType());
      // Each concrete type needs its own VspContentIdent attribute, since the attribute is not
      // inherited; without one getIdent returns null and this line throws.
      XElement xObject = new XElement(attr.NodeName);
      // An Id without a colon gives a null TypeName, so the element then carries no type attribute
      // and GetContentObjectType cannot resolve it.
      if (attr.TypeName != null)
        xObject.SetAttributeValue("type", attr.TypeName);

      OnToXml(xObject);

      return xObject;
    }

    /// <summary>
    /// Из XML формата получает тип и конструирует соответвующий объект
    /// </summary>
    /// <param name="xObject"></param>
    /// <returns></returns>
    public static VspContent FromXml(XElement xObject)
    {
      System.Type objectType = GetContentObjectType(xObject);

      // An element with no type attribute or an unregistered tag/type pair ends here.
      if (objectType == null)
        throw new System.InvalidCastException();

      return FromXml(xObject, objectType);
    }

    /// <summary>
    /// Создается объект указаннго типа и устанавливается из XML
    /// </summary>
    /// <param name="xObject"></param>
    /// <param name="objectType"></param>
    /// <returns></returns>
    public static VspContent FromXml(XElement xObject, System.Type objectType)
    {
      // The type must have a parameterless constructor and derive from VspContent, otherwise
      // creation or the cast throws.
      VspContent res = (VspContent)System.Activator.CreateInstance(objectType);
      res.OnFromXml(xObject);

      return res;
    }

    /// <summary>
    /// Создание объетка по типу и заполнение из XML
    /// </summary>
    /// <typeparam name="T">Тип создаваемого объекта</typeparam>
    /// <param name="xObject">XML объект</param>
    /// <returns></returns>
    public static T FromXml<T>(XElement xObject) where T : VspContent, new()
    {
      // The tag and type attribute are not checked here; the caller picks the type.
      T res = new T();

      res.OnFromXml(xObject);

      return res;
    }
  }
}
