using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Вспомогательный класс для преобразования отчета 
    /// </summary>
    public static partial class ReportViewHelper
    {
        /// <summary>
        /// Выставляет значения в строку отчета соответствующие датчику
        /// </summary>
        /// <param name="row">строка</param>
        /// <param name="sensor">датчик</param>
        /// <param name="prefix">префикс</param>
        private static void SetSensorValue(DataRow row, SpDef.DbEquip sensor, SensorTypeEnum sensorType, string prefix, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnits)
        {
            SetValue(row, prefix + "Name", sensor.Name);
            SetValue(row, prefix + "EquipType", sensor.EquipTypeId.Name);
            SetValue(row, prefix + "SerialNumber", sensor.SerialNumber);
            SetValue(row, prefix + "LastChecking", sensor.TimeLastChecking);
            SetValue(row, prefix + "NextChecking", sensor.TimeNextChecking);
            if (sensor.EquipTypeModificationId != null)
            {
                // The modification name overwrites the base equipment type written above, so the
                // more specific name wins.
                SetValue(row, prefix + "EquipType", sensor.EquipTypeModificationId.Name);
                // Nominal diameter is written only for volume and mass flow sensors.
                if (sensorType == SensorTypeEnum.ExpenseVolume || sensorType == SensorTypeEnum.ExpenseWeight)
                {
                    SetValue(row, prefix + "DN", sensor.EquipTypeModificationId.NominalDiameter);
                }
                SetValue(row, prefix + "RelativeAccuracy", sensor.EquipTypeModificationId.RelativeAccuracy);
                // Min and Max are written only when limits exist for this sensor type. They are
                // converted from the unit the limits are given in.
                if (SensorHelper.GetSensorMinMax(sensor.EquipTypeModificationId, sensorType, out var min, out var max, out var minMaxMeasureUnitType))
                {
                    SetValue(row, prefix + "Min", min, minMaxMeasureUnitType, measureUnits);
                    SetValue(row, prefix + "Max", max, minMaxMeasureUnitType, measureUnits);
                }
            }
        }

        /// <summary>
        /// Выставляет значение в строку отчета
        /// </summary>
        /// <param name="row">строка</param>
        /// <param name="columnName">колонка</param>
        /// <param name="value">значение</param>
        /// <param name="measureUnitType">тип единиц измерения</param>
        private static void SetValue(DataRow row, string columnName, object value, MeasureUnitTypeEnum? measureUnitType = null, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnitsForView = null)
        {
            var index = row.Table.Columns.IndexOf(columnName);
            // A column absent from the table is silently skipped, so one helper can fill reports
            // with different column sets.
            if (index >= 0)
            {
                if (value != null)
                {
                    // Only doubles with a known unit that belongs to a group are converted from
                    // the source unit to the report's unit for that group. Other values are stored
                    // unchanged.
                    if (value is double realValue && measureUnitType.HasValue && MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnitType.Value, out var measureUnit) && measureUnit.Group != null)
                    {
                        var resultUnit = ReportHelper.GetMeasureUnit(MeasureUnitsForView, measureUnit.Group.Type);
                        realValue = measureUnit.ConvertTo(realValue, resultUnit);
                        value = realValue;
                    }
                    row[index] = value;
                }
                else
                {
                    // Null is written as DBNull because a DataRow cannot hold a CLR null.
                    row[index] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Возвращает значение из строки отчета с единицами измерения отчета, если они определены
        /// </summary>
        /// <param name="row">строка</param>
        /// <param name="schemeInfo">информация о схеме</param>
        /// <param name="commonParamType">тип параметра</param>
        /// <param name="channel">номер канала</param>
        public static double? GetValue(DataRow row, SchemeInfo schemeInfo, CommonParamEnum commonParamType, SchemeChannelKey channel, MeasureUnitTypeEnum? measureUnitType = null, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnitsForView = null, bool isTotal = false)
        {
            if (row == null)
            {
                throw new ArgumentNullException(nameof(row));
            }
            if (schemeInfo == null)
            {
                throw new ArgumentNullException(nameof(schemeInfo));
            }

            // Scheme columns are looked up by parameter and channel. isTotal selects the total
            // field name.
            var columnName = schemeInfo.FindParam(commonParamType, channel)?.GetFieldName("Scheme", isTotal);
            return GetValue(row, columnName, measureUnitType, MeasureUnitsForView);
        }

        /// <summary>
        /// Возвращает значение из строки отчета с единицами измерения отчета, если они определены
        /// </summary>
        /// <param name="row">строка</param>
        /// <param name="columnName">колонка</param>
        public static double? GetValue(DataRow row, string columnName, MeasureUnitTypeEnum? measureUnitType = null, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnitsForView = null)
        {
            // A missing column, including one for a parameter the scheme does not define, gives
            // null instead of an exception.
            var index = row.Table.Columns.IndexOf(columnName);
            if (index >= 0)
            {
                return GetValue(row, index, measureUnitType, MeasureUnitsForView);
            }
            return null;
        }

        /// <summary>
        /// Возвращает значение из строки отчета с единицами измерения отчета, если они определены
        /// </summary>
        /// <param name="row">строка</param>
        /// <param name="index">индекс колонки</param>
        /// <param name="measureUnitType">тип единиц измерения</param>
        public static double? GetValue(DataRow row, int index, MeasureUnitTypeEnum? measureUnitType = null, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnitsForView = null)
        {
            var value = row[index];
            // DBNull and any non-double cell read as null.
            if (value is double realValue)
            {
                if (measureUnitType.HasValue && MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnitType.Value, out var measureUnit) && measureUnit.Group != null)
                {
                    var resultUnit = ReportHelper.GetMeasureUnit(MeasureUnitsForView, measureUnit.Group.Type);
                    // Reading converts in the opposite direction to SetValue: from the report's
                    // unit back to the source unit given by measureUnitType.
                    realValue = resultUnit.ConvertTo(realValue, measureUnit);
                }
                return realValue;
            }
            return null;
        }

        /// <summary>
        /// Получает интервал временных меток архива по интервалу времени
        /// </summary>
        /// <param name="contractTimeBag">контракт</param>
        /// <param name="dateTimeStart">время начала</param>
        /// <param name="dateTimeEnd">время конца</param>
        public static ArchiveTimeStampInterval GetArchiveTimeStampInterval(TableContractTimeInfo contractTimeBag, DateTime dateTimeStart, DateTime dateTimeEnd)
        {
            // A partial first period is allowed, but the last period must be complete.
            return GetArchiveTimeStampInterval(contractTimeBag, dateTimeStart, dateTimeEnd, false, true);
        }

        /// <summary>
        /// Получает интервал временных меток архива с возможностью получить
        /// только полные сутки
        /// </summary>
        /// <param name="contractTimeBag">контракт</param>
        /// <param name="dateTimeStart">время начала</param>
        /// <param name="dateTimeEnd">время конца</param>
        /// <param name="needFullStartRow">нужны только полные сутки в начале</param>
        /// <param name="needFullEndRow">нужны только полные сутки в конце</param>
        /// <returns></returns>
        private static ArchiveTimeStampInterval GetArchiveTimeStampInterval(TableContractTimeInfo contractTimeBag, DateTime dateTimeStart, DateTime dateTimeEnd, bool needFullStartRow, bool needFullEndRow)
        {
            try
            {
                // Here "from" and "to" are contract period numbers. They are turned into archive
                // timestamps only after the full-period adjustments, so that ++ and -- step whole
                // periods.
                var from = contractTimeBag.TimeToContractStart(dateTimeStart);
                if (needFullStartRow)
                {
                    //Если не попадет в первоначальный приход нужных данных, то будут проблемы
                    //так как для данного дня не будет создана сводка, да и смысла в данных меньше суток нет
                    if ((dateTimeStart - contractTimeBag.ContractStartToContractStartTime(from)).TotalSeconds >= 1)
                    {
                        from++;
                    }
                }
                from = contractTimeBag.ContractStartToContractEnd(from);
                var to = contractTimeBag.TimeToContractStart(dateTimeEnd);
                if (needFullEndRow)
                {
                    //Если не попадет в первоначальный приход нужных данных,  то все так же будут проблемы
                    if ((contractTimeBag.ContractStartToContractStartTime(to + 1) - dateTimeEnd).TotalSeconds > 1)
                    {
                        to--;
                    }
                }
                to = contractTimeBag.ContractStartToContractEnd(to);
                // An empty range, where the adjustments push "from" past "to", gives null rather
                // than an inverted interval.
                return (from <= to) ? new ArchiveTimeStampInterval(from, to) : null;
            }
            catch
            {
                return null;
            }
        }
    }
}
