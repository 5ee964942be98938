/*
 * Converts between a stored event meaning record and a SchemeEventMeaning, a common event plus a
 * scope made of a system type and an optional channel. The record constructor rebuilds the meaning
 * and its scope; SaveData writes them back under the parent event passed in args[0].
 */
using DevExpress.Xpo;
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
  /// <summary>
  /// (Обёртка). Значение события по ТУ.
  /// </summary>
  public class WrapMeasureSchemeEventMeaning : WrapObjectEx
  {
    /// <summary>
    /// Объект.
    /// </summary>
    public new DbMeasureSchemeEventMeaning Object { get { return (DbMeasureSchemeEventMeaning)base.Object; } protected set { base.Object = value; } }

    /// <summary>
    /// Событие по ТУ.
    /// </summary>
    public SchemeEventMeaning EventMeaning { get; set; }

    public WrapMeasureSchemeEventMeaning(DbMeasureSchemeEventMeaning obj) : base(obj)
    {
      if (Object != null)
      {
        SchemeEventScope scope = new SchemeEventScope(); // Создаём область действия.
        // A null stored system type becomes 0 through GetValueOrDefault.
        scope.SystemType = (SchemeSystemTypeEnum)Object.ScopeSystemType.GetValueOrDefault();
        if (Object.ScopeChannelType != null)
        {
          // A channel is built only when a channel type is stored; a missing number defaults to 1
          // and a missing exclude flag to false.
          scope.Channel = new SchemeChannelKey((SchemeChannelTypeEnum)Object.ScopeChannelType, Object.ScopeChannelNumber ?? 1, Object.ScopeChannelIsExclude ?? false);
        }

        EventMeaning = new SchemeEventMeaning(CommonEventHelper.Events[(CommonEventTypeEnum)Object.CommonEvent], scope); // Создаём событие по ТУ.
      }
    }

    public WrapMeasureSchemeEventMeaning(SchemeEventMeaning eventMeaning) : base(null)
    {
      EventMeaning = eventMeaning;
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
          Delete();
        }
      }
      else
      {
        if (saveAs || (Object == null))
          Object = new DbMeasureSchemeEventMeaning(session);
        // The parent is the event record that WrapMeasureSchemeEvent.SaveData passes as args[0].
        Object.MeasureSchemeEventId = (DbMeasureSchemeEvent)args[0];
        Object.CommonEvent = (Int16)EventMeaning.CommonEvent.Type;
        // An Unknown system type is stored as null, and all three channel fields are null when
        // there is no channel, matching how the constructor reads them back.
        Object.ScopeSystemType = (EventMeaning.Scope.SystemType != SchemeSystemTypeEnum.Unknown) ? (Int16?)EventMeaning.Scope.SystemType : null;
        Object.ScopeChannelType = (Byte?)EventMeaning.Scope.Channel?.ChannelType;
        Object.ScopeChannelNumber = (Byte?)EventMeaning.Scope.Channel?.Number;
        Object.ScopeChannelIsExclude = EventMeaning.Scope.Channel?.IsExclude;
      }
    }
  }
}
