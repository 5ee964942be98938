/*
 * Wraps one stored measure-scheme event together with its meaning records and identifies it by
 * event group name and code. LoadFromDb reads all events of a measure scheme and their meanings
 * with two queries and pairs them. The editing grid creates or updates wraps by key. SaveData
 * writes the wrap back, then saves each meaning with this event's database object as the parent.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Событие по ТУ.
  /// </summary>
  public class WrapMeasureSchemeEvent : WrapObjectEx
  {
    /// <summary>
    /// Объект.
    /// </summary>
    public new DbMeasureSchemeEvent Object { get { return (DbMeasureSchemeEvent)base.Object; } protected set { base.Object = value; } }

    /// <summary>
    /// Структура ключа.
    /// </summary>
    public struct KeyStruct
    {
      public string EventGroup { get; set; }
      public Int16 Code { get; set; }

      public override Int32 GetHashCode()
      {
        // The hash combines the group name and the code; equality is the default field-by-field
        // struct comparison.
        return this.EventGroup.GetHashCode() ^ this.Code.GetHashCode();
      }

      public static KeyStruct FromEquipEvent(EquipEvent equipEvent)
      {
        // The event number is cast to Int16 to match the stored Code field.
        return new KeyStruct() { EventGroup = equipEvent.Group.Name, Code = (Int16)equipEvent.Number };
      }
    }

    /// <summary>
    /// Ключ события.
    /// </summary>
    public KeyStruct Key { get; set; }

    /// <summary>
    /// Комбинация разрешения использования и сезона.
    /// </summary>
    public EventUsingEnum Using { get; set; }

    /// <summary>
    /// События по ТУ. 
    /// </summary>
    public List<WrapMeasureSchemeEventMeaning> EventMeanings = new List<WrapMeasureSchemeEventMeaning>();

    /// <summary>
    /// Есть ли значения по ТУ.
    /// </summary>
    public Boolean HasMeaning => EventMeanings.Count(it => !it.IsRemoved) > 0;

    /// <summary>
    /// Creates an event with no database object; SaveData creates one when the wrap is saved.
    /// </summary>
    public WrapMeasureSchemeEvent(KeyStruct key): base(null)
    {
      Key = key;
    }

    public WrapMeasureSchemeEvent(DbMeasureSchemeEvent obj, DbMeasureSchemeEventMeaning[] childs) : base(obj)
    {
      if (Object != null)
      {
        Key = new KeyStruct { EventGroup = Object.EventGroup, Code = Object.Code };
        Using = (EventUsingEnum)Object.Using;
        // childs is null when the event has no meanings, since LoadFromDb passes the result of a
        // failed dictionary lookup.
        if (childs != null) { EventMeanings.AddRange(childs.Select(ch => new WrapMeasureSchemeEventMeaning(ch))); }
      }
    }

    /// <summary>
    /// <see cref="WrapObject.SaveData(Session, Boolean, Object[])"/>.
    /// </summary>
    /// <param name="args">Обязательные параметры: [0]= измерительный канал, к которому привязываем событие.</param>
    public override void SaveData(Session session, bool saveAs, params Object[] args)
    {
      if (IsRemoved)
      {
        if (!saveAs)
        {
          // A removed event is deleted only on a normal save; a save-as copy simply leaves it out.
          Delete();
        }
      }
      else
      {
        // On save-as a fresh database object is always created, so the copy does not overwrite the
        // original record.
        if (saveAs || (Object == null))
          Object = new DbMeasureSchemeEvent(session);
        Object.MeasureSchemeId = (DbMeasureScheme)args[0];
        Object.EventGroup = Key.EventGroup;
        Object.Code = Key.Code;
        Object.Using = (byte)Using;
        // HasMeaning counts only meanings that are not marked removed.
        Object.HasMeaning = HasMeaning;

        foreach (WrapMeasureSchemeEventMeaning child in EventMeanings)
          child.SaveData(session, saveAs, Object);
      }
    }

    /// <summary>
    /// Загрузить все события по ТУ для указанной точки учёта.
    /// </summary>
    public static WrapMeasureSchemeEvent[] LoadFromDb(DbMeasureScheme dbMeasureScheme)
    {
      Session session = dbMeasureScheme.Session;
      DbMeasureSchemeEvent[] dbMSchemeEvents = session.Query<DbMeasureSchemeEvent>().Where(it => it.MeasureSchemeId == dbMeasureScheme).ToArray();
      // All meanings of the scheme are fetched in one query through their parent event and grouped
      // by that parent.
      Dictionary<DbMeasureSchemeEvent, DbMeasureSchemeEventMeaning[]> childsDict = session.Query<DbMeasureSchemeEventMeaning>().Where(it => it.MeasureSchemeEventId.MeasureSchemeId == dbMeasureScheme).GroupBy(it => it.MeasureSchemeEventId).ToDictionary(it => it.Key, it => it.ToArray());
      return dbMSchemeEvents.Select(it => { childsDict.TryGetValue(it, out var childs); return new WrapMeasureSchemeEvent(it, childs); }).ToArray();
    }
  }
}
