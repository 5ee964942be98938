using System;


namespace ObvaTo.Forms
{
  /// <summary>
  /// One reading bound to a diagram element. Being a struct, it is copied on assignment, so
  /// changing a copy leaves the original unchanged.
  /// </summary>
  public struct StructLabelValue
  {
    /// <summary>
    /// id объекта схемы
    /// </summary>
    public int idItem;
    /// <summary>
    /// id параметра TeParam
    /// </summary>
    public int idParam;
    /// <summary>
    /// наименование параметра 
    /// </summary>
    public string nameParam;
    /// <summary>
    /// id оборудование АСКУЭ
    /// </summary>
   public int idEquipAsoi;
   /// <summary>
   /// значение 
   /// </summary>
   public string value;
   /// <summary>
   /// время получения
   /// </summary>
   public DateTime timeVal;
   /// <summary>
   /// статус получения данных
   /// </summary>
   public SchemaItemStatus statusVal;
   /// <summary>
   /// ед. измерения
   /// </summary>
   public string unit;
   /// <summary>
   /// Разделитель (между  параметром и ед. изм.)
   /// </summary>
    public string separator;
   /// <summary>
   /// полное имя оборудования
   /// </summary>
    public string fullEquipName;
  }
}
