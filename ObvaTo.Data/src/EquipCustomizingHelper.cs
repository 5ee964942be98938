/*
 * Checks whether a device's current parameter readings agree with configured set values. Each set
 * parameter is matched to a current-value row by parameter id and channel. Both sides are parsed
 * into MeasureValue using a comparison type chosen from the set unit and data types, and their
 * units are checked for compatibility. Grouped units are converted to the set unit, and values are
 * compared either within a percentage margin or by their text form. The bool overload stops at the
 * first failure; the dictionary overload runs the same steps per set group and records every
 * outcome in an EquipCustomizingResult through SetResultItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpData;

namespace ObvaTo.Data
{
    /// <summary>
    /// Compares a device's current parameter values with configured set values, by parameter id and
    /// channel.
    /// </summary>
    public static class EquipCustomizingHelper
    {
        public const string TextOfIsEqual = "Соответствие";
        public const string TextOfNotEqual = "Несоответствие";

        /// <summary>
        /// Returns false on the first parameter that is missing, unreadable or differs; an empty
        /// set list returns true.
        /// </summary>
        public static bool Analysis(EquipPropertiesAnalysisCustomizing props, IEnumerable<DbTable_CurVal_ParamsBase> rowsToAnalysis, IEnumerable<WrapEquipSetParam> wrapSetParams)
        {
            // Result is set to false only just before a break, so the returned value is true
            // exactly when every set parameter passed all checks in order.
            var result = true;
            foreach (var wrapSetParam in wrapSetParams)
            {
                // A null set channel matches only rows stored with channel -1; a non-null channel
                // must match exactly.
                var curRow = rowsToAnalysis.FirstOrDefault(c => c.Key.EquipTypeParamId == wrapSetParam.SetParam.EquipTypeParamId.Id && (c.Key.ChannelNumber == -1 && wrapSetParam.SetParam.ChannelNumber == null || c.Key.ChannelNumber == wrapSetParam.SetParam.ChannelNumber.GetValueOrDefault() && wrapSetParam.SetParam.ChannelNumber != null));
                // No row for this parameter and channel is a mismatch; when several rows match,
                // FirstOrDefault uses only the first one in enumeration order.
                if (curRow == null)
                {
                    result = false;
                    break;
                }

                // Rows carrying an error code or no value count as a mismatch, not as skipped.
                if (curRow.Error != 0 || curRow.Value.IsNullOrEmpty())
                {
                    result = false;
                    break;
                }

                if (curRow.MeasureUnit != null)
                {
                    var _curRowMu = MeasureUnitHelper.FindMeasureUnit(curRow.MeasureUnit.Value, throwOnNotExists: false);
                }

                // Comparison type: DateTime for date units, double for units with a group, else
                // the configured data type, else string.
                var curParamDataType = typeof(string);
                // The data type info stays null when the set unit is missing or unknown, or when
                // it is a DateTime or grouped unit; Parse then receives null for it. For example,
                // a set unit with a group makes the comparison type double with no info, while no
                // set unit at all leaves a string comparison.
                DataTypeInfo curParamDataTypeInfo = null;
                // The lookup is told not to throw on an unknown unit code, and a null result skips
                // every branch below.
                var setParamMu = wrapSetParam.SetParam.MeasureUnit != null ? MeasureUnitHelper.FindMeasureUnit(wrapSetParam.SetParam.MeasureUnit.Value, throwOnNotExists: false) : null;
                if (setParamMu != null)
                {
                    // Order matters: a DateTime unit wins over a grouped one, and the set
                    // parameter's own DataType is consulted only for a unit with neither, before
                    // the parameter type's default DataType.
                    if (setParamMu.Type == MeasureUnitTypeEnum.DateTime)
                    {
                        curParamDataType = typeof(DateTime);
                    }
                    else if (setParamMu.Group != null)
                    {
                        curParamDataType = typeof(double);
                    }
                    else if (wrapSetParam.SetParam.DataType != null)
                    {
                        curParamDataTypeInfo = DataTypeInfo.FindDataType(wrapSetParam.SetParam.DataType.Value, throwOnNotExists: false);
                    }
                    else if (wrapSetParam.SetParam.EquipTypeParamId.DataType != null)
                    {
                        curParamDataTypeInfo = DataTypeInfo.FindDataType(wrapSetParam.SetParam.EquipTypeParamId.DataType.Value, throwOnNotExists: false);
                    }
                }

                if (curParamDataTypeInfo != null)
                {
                    // A string-typed set value that parses as a number is compared numerically, so
                    // "1.0" and "1" can match.
                    if (wrapSetParam.SetParam.Value != null && curParamDataTypeInfo.TypeCode == TypeCode.String && MeasureValue.TryConvertDataType(wrapSetParam.SetParam.Value, DataTypeInfo.Double, out var _))
                    {
                        curParamDataTypeInfo = DataTypeInfo.Double;
                    }

                    // A resolved non-string data type becomes the comparison type, e.g. set value
                    // "1.0" with a string data type is switched to Double above, so both sides are
                    // converted to that type here rather than compared as text.
                    if (curParamDataType == typeof(string) && curParamDataTypeInfo.TypeCode != TypeCode.String)
                    {
                        curParamDataType = curParamDataTypeInfo.Type;
                    }
                }

                MeasureValue setParsed;
                // An empty set value cannot be compared and so fails the check.
                if (wrapSetParam.SetParam.Value.IsNullOrEmpty())
                {
                    setParsed = null;
                }
                else
                {
                    // Parse and the conversion to the comparison type share one try block, so any
                    // exception from either becomes an Err293 value that fails at the error check
                    // below.
                    try
                    {
                        setParsed = MeasureValue.Parse(wrapSetParam.SetParam.Value, setParamMu, curParamDataTypeInfo);
                        setParsed.ConvertDataType(DataTypeInfo.FindDataType(Type.GetTypeCode(curParamDataType), false));
                    }
                    catch
                    {
                        setParsed = MeasureValue.FromError(ErrorEnum.Err293_ParamInvalidCastDataType);
                    }
                }

                // Both an empty set value (null) and a parse or conversion error end the check
                // with false.
                if (setParsed == null || setParsed.Error != ErrorEnum.Ok)
                {
                    result = false;
                    break;
                }

                // The current unit is resolved the same way as the set unit, with no throw on an
                // unknown code. When both units are null, the compatibility check below is skipped
                // entirely.
                var curValMu = curRow.MeasureUnit != null ? MeasureUnitHelper.FindMeasureUnit(curRow.MeasureUnit.Value, throwOnNotExists: false) : null;
                // Units must share a group or type when either side has one; a unit on one side
                // only fails.
                if ((setParsed.MeasureUnit != null || curValMu != null) && !MeasureUnitHelper.IsSameGroupOrType(setParsed.MeasureUnit, curValMu))
                {
                    result = false;
                    break;
                }

                MeasureValue curParsed;
                // The current value is parsed with the same data type info and converted to the
                // same comparison type as the set value, so both sides have one type before they
                // are compared.
                try
                {
                    curParsed = MeasureValue.Parse(curRow.Value, curValMu, curParamDataTypeInfo);
                    curParsed.ConvertDataType(DataTypeInfo.FindDataType(Type.GetTypeCode(curParamDataType), false));
                }
                catch
                {
                    curParsed = MeasureValue.FromError(ErrorEnum.Err293_ParamInvalidCastDataType);
                }
                if (curParsed.Error != ErrorEnum.Ok)
                {
                    result = false;
                    break;
                }

                // Only grouped, non-TimeSpan units are converted to the set unit before comparing.
                if (setParsed.MeasureUnit?.Group != null && setParsed.MeasureUnit.Group.Type != MeasureUnitGroupTypeEnum.TimeSpan)
                {
                    // The converted value replaces curParsed, so the margin and text checks below
                    // work in the set value's unit.
                    curParsed = curParsed.ConvertMeasureUnit(setParsed.MeasureUnit);

                    if (curParsed.Error != ErrorEnum.Ok)
                    {
                        result = false;
                        break;
                    }

                    // Tolerance is a percentage of the set value: set 100, margin 5 accepts 95 to
                    // 105. Zero margin falls back to text equality.
                    if (props.MarginOfError != 0m && MeasureValue.TryConvertDataType(setParsed.Value, DataTypeInfo.Double, out var valSet1) && valSet1.GetType() == typeof(double) && MeasureValue.TryConvertDataType(curParsed.Value, DataTypeInfo.Double, out var valCur1) && valCur1.GetType() == typeof(double))
                    {
                        // The margin path runs only when both values convert to a runtime double;
                        // otherwise the text comparison below is used. Convert.ToDecimal throws
                        // OverflowException for a double outside decimal's range or for NaN, and
                        // that exception leaves this method.
                        var valMin = Convert.ToDecimal(valSet1);
                        var valMax = valMin;

                        // For a negative set value the margin is taken by magnitude, so min stays
                        // below max, e.g. set -100 gives min -105 and max -95.
                        valMin = valMin - Math.Abs(valMin * props.MarginOfError / 100m);
                        valMax = valMax + Math.Abs(valMax * props.MarginOfError / 100m);

                        // Both bounds are inclusive: set 100 with margin 5 accepts 95 and 105 but
                        // rejects 105.5. A set value of 0 gives min and max of 0, so only an exact
                        // 0 passes.
                        if (Convert.ToDecimal(valCur1) < valMin || valMax < Convert.ToDecimal(valCur1))
                        {
                            result = false;
                            break;
                        }
                    }
                    else if (setParsed.ToString() != curParsed.ToString())
                    {
                        result = false;
                        break;
                    }
                }
                else
                {
                    // TimeSpan-group units and values without a grouped set unit skip unit
                    // conversion. DateTime values and plain strings are therefore equal only when
                    // their ToString forms match exactly.
                    if (setParsed.ToString() != curParsed.ToString())
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same checks per set group (reference, project and so on), recording items in the result
        /// instead of stopping at once.
        /// </summary>
        public static EquipCustomizingResult Analysis(EquipPropertiesAnalysisCustomizing props, IEnumerable<DbTable_CurVal_ParamsBase> rowsToAnalysis, IDictionary<EquipCustomizingSetEnum, IEnumerable<WrapEquipSetParam>> wrapSetParams, bool isDetailNeeded)
        {
            // One result object collects items for every group in wrapSetParams; an empty
            // dictionary returns it with nothing recorded.
            var result = new EquipCustomizingResult();

            foreach (var wrapSetParamTuple in wrapSetParams)
            {
                // The group flag starts true for each group and turns false only through the
                // assignments inside the failure calls.
                var resultFlag = true;
                // A break here leaves only this inner loop, so the group verdict after it is still
                // written.
                foreach (var wrapSetParam in wrapSetParamTuple.Value)
                {
                    // Null channel is looked up as channel -1, matching how rows without a channel
                    // are stored.
                    var channelNumber = wrapSetParam.SetParam.ChannelNumber != null ? wrapSetParam.SetParam.ChannelNumber.Value : -1;
                    var curRow = rowsToAnalysis.FirstOrDefault(c => c.Key.EquipTypeParamId == wrapSetParam.SetParam.EquipTypeParamId.Id && c.Key.ChannelNumber == channelNumber);
                    // Each failure branch assigns resultFlag = false inside the SetResultItem
                    // call, both marking the group failed and passing false. It passes whatever
                    // parsed values exist so far: none here, the set value from its parse onward,
                    // and the current value once parsed.
                    if (curRow == null)
                    {
                        // SetResultItem returning true ends this group early; otherwise later
                        // parameters are still checked and recorded.
                        if (result.SetResultItem(resultFlag = false, wrapSetParamTuple.Key, isDetailNeeded, isEqual: false, wrapSetParam, null, null))
                            break;
                        else continue;
                    }

                    if (curRow.Error != 0 || curRow.Value.IsNullOrEmpty())
                    {
                        if (result.SetResultItem(resultFlag = false, wrapSetParamTuple.Key, isDetailNeeded, isEqual: false, wrapSetParam, null, null))
                            break;
                        else continue;
                    }

                    if (curRow.MeasureUnit != null)
                    {
                        var _curRowMu = MeasureUnitHelper.FindMeasureUnit(curRow.MeasureUnit.Value, throwOnNotExists: false);
                    }

                    // Comparison type selection repeats the bool overload's rules: DateTime, then
                    // double for a grouped set unit, then the set or parameter type's data type,
                    // else string.
                    var curParamDataType = typeof(string);
                    DataTypeInfo curParamDataTypeInfo = null;
                    var setParamMu = wrapSetParam.SetParam.MeasureUnit != null ? MeasureUnitHelper.FindMeasureUnit(wrapSetParam.SetParam.MeasureUnit.Value, throwOnNotExists: false) : null;
                    if (setParamMu != null)
                    {
                        if (setParamMu.Type == MeasureUnitTypeEnum.DateTime)
                        {
                            curParamDataType = typeof(DateTime);
                        }
                        else if (setParamMu.Group != null)
                        {
                            curParamDataType = typeof(double);
                        }
                        else if (wrapSetParam.SetParam.DataType != null)
                        {
                            curParamDataTypeInfo = DataTypeInfo.FindDataType(wrapSetParam.SetParam.DataType.Value, throwOnNotExists: false);
                        }
                        else if (wrapSetParam.SetParam.EquipTypeParamId.DataType != null)
                        {
                            curParamDataTypeInfo = DataTypeInfo.FindDataType(wrapSetParam.SetParam.EquipTypeParamId.DataType.Value, throwOnNotExists: false);
                        }
                    }

                    if (curParamDataTypeInfo != null)
                    {
                        // A string-typed set value that parses as a number switches to Double, as
                        // in the bool overload.
                        if (wrapSetParam.SetParam.Value != null && curParamDataTypeInfo.TypeCode == TypeCode.String && MeasureValue.TryConvertDataType(wrapSetParam.SetParam.Value, DataTypeInfo.Double, out var _))
                        {
                            curParamDataTypeInfo = DataTypeInfo.Double;
                        }

                        if (curParamDataType == typeof(string) && curParamDataTypeInfo.TypeCode != TypeCode.String)
                        {
                            curParamDataType = curParamDataTypeInfo.Type;
                        }
                    }

                    MeasureValue setParsed;
                    if (wrapSetParam.SetParam.Value.IsNullOrEmpty())
                    {
                        setParsed = null;
                    }
                    else
                    {
                        try
                        {
                            // Parse and conversion failures become an Err293 value, which the next
                            // check records as a mismatch.
                            setParsed = MeasureValue.Parse(wrapSetParam.SetParam.Value, setParamMu, curParamDataTypeInfo);
                            setParsed.ConvertDataType(DataTypeInfo.FindDataType(Type.GetTypeCode(curParamDataType), false));
                        }
                        catch
                        {
                            setParsed = MeasureValue.FromError(ErrorEnum.Err293_ParamInvalidCastDataType);
                        }
                    }

                    if (setParsed == null || setParsed.Error != ErrorEnum.Ok)
                    {
                        // setParsed is null here for an empty set value, or carries its parse
                        // error otherwise.
                        if (result.SetResultItem(resultFlag = false, wrapSetParamTuple.Key, isDetailNeeded, isEqual: false, wrapSetParam, null, setParsed))
                            break;
                        else continue;
                    }

                    var curValMu = curRow.MeasureUnit != null ? MeasureUnitHelper.FindMeasureUnit(curRow.MeasureUnit.Value, throwOnNotExists: false) : null;
                    // A unit on only one side, or units of different groups or types, records a
                    // mismatch.
                    if (setParsed.MeasureUnit != null || curValMu != null)
                    {
                        if (!MeasureUnitHelper.IsSameGroupOrType(setParsed.MeasureUnit, curValMu))
                        {
                            if (result.SetResultItem(resultFlag = false, wrapSetParamTuple.Key, isDetailNeeded, isEqual: false, wrapSetParam, null, setParsed))
                                break;
                            else continue;
                        }
                    }

                    MeasureValue curParsed;
                    try
                    {
                        curParsed = MeasureValue.Parse(curRow.Value, curValMu, curParamDataTypeInfo);
                        curParsed.ConvertDataType(DataTypeInfo.FindDataType(Type.GetTypeCode(curParamDataType), false));
                    }
                    catch
                    {
                        curParsed = MeasureValue.FromError(ErrorEnum.Err293_ParamInvalidCastDataType);
                    }
                    if (curParsed.Error != ErrorEnum.Ok)
                    {
                        // The failed current value is passed along with its error, so a detail
                        // item can show why the comparison did not happen.
                        if (result.SetResultItem(resultFlag = false, wrapSetParamTuple.Key, isDetailNeeded, isEqual: false, wrapSetParam, curParsed, setParsed))
                            break;
                        else continue;
                    }

                    if (setParsed.MeasureUnit?.Group != null && setParsed.MeasureUnit.Group.Type != MeasureUnitGroupTypeEnum.TimeSpan)
                    {
                        // Grouped, non-TimeSpan set units convert the current value to the set
                        // unit before comparing, as in the bool overload.
                        curParsed = curParsed.ConvertMeasureUnit(setParsed.MeasureUnit);

                        if (curParsed.Error != ErrorEnum.Ok)
                        {
                            if (result.SetResultItem(resultFlag = false, wrapSetParamTuple.Key, isDetailNeeded, isEqual: false, wrapSetParam, curParsed, setParsed))
                                break;
                            else continue;
                        }

                        // Same inclusive percentage band as the bool overload, e.g. set -100 with
                        // margin 5 accepts -105 to -95; zero margin or non-double values fall back
                        // to text equality.
                        if (props.MarginOfError != 0m && MeasureValue.TryConvertDataType(setParsed.Value, DataTypeInfo.Double, out var valSet1) && valSet1.GetType() == typeof(double) && MeasureValue.TryConvertDataType(curParsed.Value, DataTypeInfo.Double, out var valCur1) && valCur1.GetType() == typeof(double))
                        {
                            var valMin = Convert.ToDecimal(valSet1);
                            var valMax = valMin;

                            valMin = valMin - Math.Abs(valMin * props.MarginOfError / 100m);
                            valMax = valMax + Math.Abs(valMax * props.MarginOfError / 100m);

                            if (Convert.ToDecimal(valCur1) < valMin || valMax < Convert.ToDecimal(valCur1))
                            {
                                if (result.SetResultItem(resultFlag = false, wrapSetParamTuple.Key, isDetailNeeded, isEqual: false, wrapSetParam, curParsed, setParsed))
                                    break;
                                else continue;
                            }
                        }
                        else if (setParsed.ToString() != curParsed.ToString())
                        {
                            if (result.SetResultItem(resultFlag = false, wrapSetParamTuple.Key, isDetailNeeded, isEqual: false, wrapSetParam, curParsed, setParsed))
                                break;
                            else continue;
                        }
                    }
                    else
                    {
                        // Values without a grouped unit, or with a TimeSpan group, are compared by
                        // their text form only.
                        if (setParsed.ToString() != curParsed.ToString())
                        {
                            if (result.SetResultItem(resultFlag = false, wrapSetParamTuple.Key, isDetailNeeded, isEqual: false, wrapSetParam, curParsed, setParsed))
                                break;
                            else continue;
                        }
                    }

                    // Matching parameter; null flag leaves the group flag unchanged while still
                    // recording detail.
                    result.SetResultItem(null, wrapSetParamTuple.Key, isDetailNeeded, isEqual: true, wrapSetParam, curParsed, setParsed);
                }

                // Group verdict is written after its parameters, false if any parameter failed.
                result.SetResultItem(resultFlag, wrapSetParamTuple.Key, isDetailNeeded, null, null, null, null);
            }

            return result;
        }

    }

    /// <summary>
    /// One parameter line of the report, holding the current value beside the reference and project
    /// values and whether each matched.
    /// </summary>
    public class EquipCustomizingResultItem
    {
        public int EquipTypeParamId { get; set; }
        /// <summary>
        /// ChannelNumber is a non-nullable int, while the set parameter's channel is nullable and
        /// Analysis treats a missing one as -1.
        /// </summary>
        public int ChannelNumber { get; set; }
        public string Name { get; set; }

        public MeasureValue Current { get; set; }
        /// <summary>
        /// Being a nullable bool, StandartIsEqual can hold a third state besides matched and not
        /// matched; ProjectIsEqual works the same way for Project.
        /// </summary>
        public bool? StandartIsEqual { get; set; }
        public MeasureValue Standart { get; set; }
        public bool? ProjectIsEqual { get; set; }
        public MeasureValue Project { get; set; }
    }
}
