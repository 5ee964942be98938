using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
  /// <summary>
  /// Базовый класс фильтра объектов
  /// </summary>
  public abstract class ObjectFilter
  {
    /// <summary>
    /// Определяет, разрешён ли объект
    /// </summary>
    public abstract bool AllowObject(object obj);
  }

  /// <summary>
  /// Фильтр объекта "Точка привязки прибора к схеме системы"
  /// </summary>
  public class NodeEquipFilter : ObjectFilter
  {
    /// <summary>
    /// Определяет, разрешён ли объект
    /// </summary>
    public override bool AllowObject(object obj)
    {
      DbNodeEquip nodeEquip = obj as DbNodeEquip;
      if(nodeEquip == null)
      {
        return false;
      }

      if(nodeEquip.NodeId.Id != NodeId)
      {
        return false;
      }

      // The equip check is applied to nodeEquip.EquipId, so it must be a DbEquip; anything else is
      // rejected.
      if(!Equip.AllowObject(nodeEquip.EquipId))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// ID узла схемы системы
    /// </summary>
    public int NodeId { get; set; }

    /// <summary>
    /// Фильтр "Сопоставление средства измерения с оборудованием"
    /// </summary>
    public EquipFilter Equip { get; private set; } = new EquipFilter();
  }

  /// <summary>
  /// Фильтр объекта "Сопоставление средства измерения с оборудованием"
  /// </summary>
  public class EquipFilter : ObjectFilter
  {
    /// <summary>
    /// Определяет, разрешён ли объект
    /// </summary>
    public override bool AllowObject(object obj)
    {
      DbEquip equip = obj as DbEquip;
      if(equip == null)
      {
        return false;
      }

      // GroupConnectionId null means the device has no connection.
      if(OnlyWithConnection && equip.GroupConnectionId == null)
      {
        return false;
      }

      // The type check is applied to equip.EquipTypeId, which must be a DbEquipType.
      if(!EquipType.AllowObject(equip.EquipTypeId))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Только приборы, имеющие подключение
    /// </summary>
    public bool OnlyWithConnection { get; set; }

    /// <summary>
    /// Фильтр объкта "Тип оборудования"
    /// </summary>
    public EquipTypeFilter EquipType { get; private set; } = new EquipTypeFilter();
  }

  /// <summary>
  /// Фильтр объекта "Тип оборудования"
  /// </summary>
  public class EquipTypeFilter : ObjectFilter
  {
    /// <summary>
    /// Определяет, разрешён ли объект
    /// </summary>
    public override bool AllowObject(object obj)
    {
      DbEquipType equipType = obj as DbEquipType;
      if(equipType == null)
      {
        return false;
      }

      // Both flags need the type to be known to EquipTypeHelper; a code it cannot find is
      // rejected.
      if(IsEquipTypeCode || IsExistArchive)
      {
        EquipTypeInfo equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipType.Code);
        if(equipTypeInfo == null)
        {
          return false;
        }

        if(IsExistArchive && !equipTypeInfo.IsHaveArchives)
        {
          return false;
        }
      }

      // A null set means no restriction by code, while an empty set rejects every type.
      if(AllowEquipTypeCodes != null && !AllowEquipTypeCodes.Contains((EquipTypeCodeEnum)equipType.Code))
      {
        return false;
      }

      // Empty means any system type. Otherwise SystemType's flags must all be present in the
      // type's SchemeSystemType.
      if(SystemType != SchemeSystemTypeEnum.None)
      {
        EquipTypeInfo equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equipType.Code);
        if(equipTypeInfo == null)
        {
          return false;
        }

        if(!equipTypeInfo.SchemeSystemType.HasFlag(SystemType))
        {
          return false;
        }
      }

      // Each sensor flag adds a further required property, so setting several keeps only types
      // that have all of them.
      if(IsTemperatureSensor && !equipType.IsTemperatureSensor)
      {
        return false;
      }

      if(IsPressureSensor && !equipType.IsPressureSensor)
      {
        return false;
      }

      if(IsExpenseVolumeSensor && !equipType.IsExpenseVolumeSensor)
      {
        return false;
      }

      if(IsExpenseWeightSensor && !equipType.IsExpenseWeightSensor)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Только имеющие код типа оборудования
    /// </summary>
    public bool IsEquipTypeCode { get; set; }

    /// <summary>
    /// Для использования в представлении архивов
    /// </summary>
    public bool IsExistArchive { get; set; }

    /// <summary>
    /// Допускаются только указанные типы оборудования
    /// </summary>
    public HashSet<EquipTypeCodeEnum> AllowEquipTypeCodes { get; set; }

    /// <summary>
    /// Тип системы учёта
    /// </summary>
    public SchemeSystemTypeEnum SystemType { get; set; }

    /// <summary>
    /// Только преобразователи температурные термоэлектрические (TC)
    /// </summary>
    public bool IsTemperatureSensor { get; set; }

    /// <summary>
    /// Только преобразователи давления
    /// </summary>
    public bool IsPressureSensor { get; set; }

    /// <summary>
    /// Только преобразователи расхода объёмного рабочих условий
    /// </summary>
    public bool IsExpenseVolumeSensor { get; set; }

    /// <summary>
    /// Только преобразователи расхода массового
    /// </summary>
    public bool IsExpenseWeightSensor { get; set; }
  }
}
