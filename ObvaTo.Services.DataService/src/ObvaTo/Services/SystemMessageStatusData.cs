/*
 * Holds system message statuses in two indexes that must stay consistent: Data, keyed by message
 * object and then by code, and DataById, keyed by the optional Id. Update merges a batch in two
 * passes. It first evicts existing entries that would conflict with the batch, then writes the
 * batch into both indexes. The Remove overloads select entries by status, by object, or by Id, and
 * all of them funnel into removal by status. Enumeration flattens Data, so entries that have no Id
 * are included too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services
{
  /// <summary>
  /// Все доступные системные сообщения.
  /// </summary>
  public class SystemMessageStatusData : IEnumerable<SystemMessageStatusDef>
  {
    /// <summary>
    /// Запись оборудовния по objectType и objectId.
    /// </summary>
    private Dictionary<SystemMessageObject, Dictionary<SystemMessageCode, SystemMessageStatusDef>> Data = new Dictionary<SystemMessageObject, Dictionary<SystemMessageCode, SystemMessageStatusDef>>();

    /// <summary>
    /// Запись оборудовния по id.
    /// </summary>
    private Dictionary<int, SystemMessageStatusDef> DataById = new Dictionary<int, SystemMessageStatusDef>();

    /// <summary>
    /// Поиск системных сообщений.
    /// </summary>
    /// <param name="messageObject">Спецификация сообщения.</param>
    /// <param name="code">Код сообщения.</param>
    /// <returns></returns>
    public SystemMessageStatusDef Find(SystemMessageObject messageObject, SystemMessageCode code)
    {
      // Returns null when either the object or the code is missing.
      if (Data.TryGetValue(messageObject, out var destinations) && destinations.TryGetValue(code, out var status)) return status;
      return null;
    }

    /// <summary>
    /// Обновление экземпляров классов
    /// </summary>
    /// <param name="statuses"></param>
    public void Update(IEnumerable<SystemMessageStatusDef> statuses)
    {
      // Новыe данные
      SystemMessageStatusDef destinationFound;
      // The first pass only removes conflicting entries; nothing is added until the grouping loop
      // below. The batch is enumerated again there.
      foreach (var sNew in statuses)
      {
        if (sNew.Id.HasValue)
        {
          if (DataById.TryGetValue(sNew.Id.Value, out destinationFound))
          {
            // If Id 5 is stored under object A and code X, and the batch brings Id 5 for object B,
            // the old entry is removed from A/X and from DataById.
            if (!sNew.MessageObject.Equals(destinationFound.MessageObject) ||
                !sNew.Code.Equals(destinationFound.Code))
            {
              Remove(new[] {destinationFound});
            }
          }
        }

        destinationFound = this.Find(sNew.MessageObject, sNew.Code);
        if (destinationFound != null)
        {
          // If A/X holds Id 5 and the batch brings Id 7 for A/X, the old entry is removed. An
          // existing entry without an Id is not removed here; it is simply overwritten below.
          if (destinationFound.Id.HasValue && destinationFound.Id != sNew.Id)
            Remove(new[] {destinationFound}); // Данные не совпадают, т.к. начинают учитываться новые объекты.
        }
      }

      // Группируем по спецификации (куда отсылаем).
      foreach (var dstGrp in statuses.GroupBy(it => it.MessageObject))
      {
        Dictionary<SystemMessageCode, SystemMessageStatusDef> destinations;
        if (!Data.TryGetValue(dstGrp.Key, out destinations))
          Data[dstGrp.Key] = destinations = new Dictionary<SystemMessageCode, SystemMessageStatusDef>();

        // Записываем
        foreach (var it in dstGrp)
        {
          // This covers a slot that was replaced within this batch. For example, if two batch
          // items for A/X carry Ids 7 and 8, writing 8 drops Id 7 from DataById. The
          // ReferenceEquals check keeps an Id that DataById already maps to a different instance.
          if (destinations.TryGetValue(it.Code, out var prev) && prev.Id.HasValue && prev.Id != it.Id &&
              DataById.TryGetValue(prev.Id.Value, out var prevById) && ReferenceEquals(prevById, prev))
            DataById.Remove(prev.Id.Value);
          destinations[it.Code] = it;
          if (it.Id.HasValue) DataById[it.Id.Value] = it;
        }
      }
    }

    public void Remove(IEnumerable<SystemMessageStatusDef> statuses)
    {
      // Группируем по спецификации (куда отсылаем).
      foreach (var dstGrp in statuses.GroupBy(it => it.MessageObject))
      {
        if (!Data.TryGetValue(dstGrp.Key, out var destinations)) continue;
        foreach (var it in dstGrp)
        {
          // Removes whatever is stored under this code, even if it is a different instance from
          // the one passed in.
          destinations.Remove(it.Code);
          if (it.Id.HasValue) DataById.Remove(it.Id.Value);
        }

        // Empty inner dictionaries are dropped, so Data never keeps an object that has no codes.
        if (destinations.Count == 0) Data.Remove(dstGrp.Key);
      }
    }

    /// <summary>
    /// Удаление все записей, которые связанны c objectType и objectId.
    /// </summary>
    /// <param name="objectType">Тип объекта.</param>
    /// <param name="objectId">Id объекта.</param>
    public void Remove(SystemMessageObjectTypeEnum objectType, int objectId)
    {
      // Passing the live Values is workable because GroupBy buffers the whole source before
      // yielding the first group, so later removals do not disturb that enumeration.
      if (Data.TryGetValue(new SystemMessageObject(objectType, objectId), out var statuses)) Remove(statuses.Values);
    }

    public void Remove(IEnumerable<int> ids)
    {
      // Ids that are not present are ignored; if none match, nothing is removed.
      var removed = new List<SystemMessageStatusDef>();
      foreach (var id in ids)
      {
        if (DataById.TryGetValue(id, out var status))
          removed.Add(status);
      }

      if (removed.Count > 0)
        Remove(removed);
    }

    /// <summary>
    /// Очистить.
    /// </summary>
    public void Clear()
    {
      Data.Clear();
      DataById.Clear();
    }

    #region IEnumerable
    public IEnumerator<SystemMessageStatusDef> GetEnumerator()
    {
      // The enumeration is lazy over the live dictionaries, so modifying this collection while
      // iterating it throws.
      return Data.Values.SelectMany(it => it.Values).GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return Data.Values.SelectMany(it => it.Values).GetEnumerator();
    }
    #endregion

  }
}
