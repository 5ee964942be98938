using System.Collections.Generic;
using System.Data;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms {
  /// <summary>
  /// Данные словатора столбцов "Журнал опроса. Значения первичных измерений".
  /// </summary>
  internal class PollDataViewColumnCurrent {
    /// <summary>
    /// Channel, data column and template parameter identify which value this column shows.
    /// </summary>
    internal DbEquipTypeParam DbEquipTypeParam { get; set; }

    internal int ChannelNumber { get; set; }

    internal DataColumn DataColumn { get; set; }

    /// <summary>
    /// Хэш-таблица единиц измерений.
    /// </summary>
    internal HashSet<MeasureUnitInfo> MeasureUnits { get; set; }

    /// <summary>
    /// Единица измерения для отображения текущего архивного параметра (при условии, что <see cref="MeasureUnits"/> содержит эту единицу измерения).
    /// </summary>
    internal MeasureUnitInfo MeasureUnitForView { get; set; }

    /// <summary>
    /// Тип данных канала.
    /// </summary>
    internal DataTypeInfo DataType { get; set; }

    /// <summary>
    /// Первичный параметр канала.
    /// </summary>
    internal DbSetParam PollSetParam { get; set; }

    /// <summary>
    /// Настройки первичного параметра, заданные в шаблоне прибора.
    /// </summary>
    internal EquipTypeParamInfo EquipTypeParamInfo { get; set; }

    /// <summary>
    /// MeasureUnits starts as an empty set, never null, so units can be added without a check;
    /// MeasureUnitForView is meant to be one of them.
    /// </summary>
    internal PollDataViewColumnCurrent() {
      this.MeasureUnits = new HashSet<MeasureUnitInfo>();
    }
  }
}
