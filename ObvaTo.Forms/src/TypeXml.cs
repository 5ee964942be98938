namespace ObvaTo.Forms
{
  /// <summary>
  /// тип выгружаемого xml
  /// </summary>
  public enum TypeXml
  {
    /// <summary>
    /// схема
    /// </summary>
    [System.ComponentModel.Description("Схема")]
    Schema=0, 
    /// <summary>
    /// шаблон схемы
    /// </summary>
    [System.ComponentModel.Description("Шаблон схемы")]
    Shablon
  }
}
