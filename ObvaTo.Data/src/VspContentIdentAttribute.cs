namespace ObvaTo.Data
{
  /// <summary>
  /// Определители контента транспортных объектов
  /// при потоковой передачи
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class, Inherited = false)]
  public class VspContentIdentAttribute : System.Attribute
  {
    public string Id { get; private set; }

    /// <summary>
    /// Ид элемента при потоковой передачи
    /// </summary>
    public string NodeName
    {
      get
      {
        // Id "Response:Base" gives NodeName "Response"; an Id with no colon is used whole.
        var i = Id.IndexOf(':');
        if (i == -1)
          return Id;
        return Id.Substring(0, i);
      }
    }
    /// <summary>
    /// Ид типа объекта
    /// </summary>
    public string TypeName
    {
      get
      {
        // Only the first colon splits, so "A:B:C" gives TypeName "B:C"; no colon gives null.
        var i = Id.IndexOf(':');
        if (i == -1)
          return null;
        return Id.Substring(i + 1);
      }
    }

    public VspContentIdentAttribute(string id)
    {
      Id = id;
    }
  }
}
