/*
 * Specializes the shared TmkN driver for one device variant by supplying its own helper, reading
 * archive timestamps from the task's raw buffer and turning parameter replies into a
 * "value<TAB>unit" string. GetParsedParam drives a read: it tries ParseSpecificParamInternal
 * first, falls back to a byte-part or typed raw decode, checks data.Error, resolves the unit,
 * applies an optional algorithm function and formats. Units for unspecified-unit parameters come
 * from the equipment's settings. Failures are reported by setting data.Error and returning false,
 * null or an empty string. Hourly and daily archive records are not parsed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObvaTo.Data;
using static ObvaTo.VspCommonHelper;

namespace ObvaTo.Drivers
{
    public class TmkN1Driver : TmkNBaseDriver
    {
        public TmkN1Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
            // The base constructor runs first, so this assignment replaces whatever helper it may
            // have set before any response is parsed.
            this.TmkNBaseHelper = new TmkN1Helper();
        }

        #region Protected methods

        protected override bool TryParseArchiveDate(ProcessResponseData data, out DateTime archiveDate)
        {
            // The date comes from the task's row key and only the hour from BCD byte 30, e.g. 0x14
            // gives hour 14. An hour above 23 makes DateTime throw, and the catch returns false
            // without setting data.Error.
            if(data.EquipTask.ReqParam.FunctionNumber == 83)
            {
                var dateNow = data.EquipTask.RowKey.GetTime();
                try
                {
                    archiveDate = new DateTime(
                        dateNow.Year,
                        dateNow.Month,
                        dateNow.Day,
                        BitwiseHelper.BcdToDec(data.EquipTask.TempData[30]),
                        FOR_TIME_59_MIN,
                        FOR_TIME_59_SEC);
                    return true;
                }
                catch
                {
                    archiveDate = DateTime.MinValue;
                    return false;
                }
            }

            // Year, month and day are BCD bytes 23, 22 and 21, e.g. 0x24, 0x03, 0x15 give
            // 2024-03-15 at the fixed end-of-day time. An invalid date or a too-short TempData
            // lands in the bare catch.
            if (data.EquipTask.ReqParam.FunctionNumber == 82)
            {
                try
                {
                    archiveDate = new DateTime(
                        2000 + BitwiseHelper.BcdToDec(data.EquipTask.TempData[23]),
                        BitwiseHelper.BcdToDec(data.EquipTask.TempData[22]),
                        BitwiseHelper.BcdToDec(data.EquipTask.TempData[21]),
                        FOR_TIME_23_HOUR,
                        FOR_TIME_59_MIN,
                        FOR_TIME_59_SEC);
                    return true;
                }
                catch
                {
                    archiveDate = DateTime.MinValue;
                    return false;
                }
            }

            // Any other function number counts as an unknown archive type.
            data.Error = ErrorEnum.Err389_TMKN_INVALID_ARCHIVE_TYPE;
            archiveDate = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// Разбор записей архивов этого прибора в драйвере не описан
        /// </summary>
        protected override IEnumerable<string> ParseHourlyArchive(ProcessResponseData data)
        {
            throw new NotSupportedException();
        }

        protected override IEnumerable<string> ParseDailyArchive(ProcessResponseData data)
        {
            // Like the hourly parser, daily records always throw.
            throw new NotSupportedException();
        }

        protected override object ParseSpecificParamInternal(ProcessResponseData data)
        {
            byte[] arDataFromTask = GetBufferStandartParam(data);

            // Both identification formats are handled the same way: the buffer is reversed in
            // place before BCD decoding, so the last byte received is read first.
            if (data.EquipTask.ReqParam.Format == FORMAT_GET_SPECIFIC_IDENTIFICATION_OBJECT)
            {
                Array.Reverse(arDataFromTask);
                return GetLongFromBCD(arDataFromTask);
            }
            
            if (data.EquipTask.ReqParam.Format == FORMAT_GET_BASIC_REGULAR_DEVICE_IDENTIFICATION)
            {
                Array.Reverse(arDataFromTask);
                return GetLongFromBCD(arDataFromTask);
            }
            
            // Null tells GetParsedParam that this format needs the generic decode path.
            return null;
        }

        protected override string GetParsedParam(ProcessResponseData data)
        {
            // Write requests return the value that was written, without decoding any reply.
            if (data.EquipTask.RequestType == RequestTypeEnum.WriteParamRequest)
                return data.EquipTask.ValueWrite;

            object paramValue = ParseSpecificParamInternal(data);
            // An error code of -1 is treated like Ok here and in the later check.
            if (data.Error != ErrorEnum.Ok && (int) data.Error != -1)
                return string.Empty;

            if (paramValue == null)
            {
                if (data.EquipTask.ReqParam.Format == 400)
                {
                    paramValue = GetBufferPartByteParam(data);
                }
                else
                {
                    // DataType is stored as an int and read as a TypeCode; Empty (0) gives no
                    // size, so this path fails with null rather than an empty string.
                    var dataTypeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
                    if (dataTypeCode == TypeCode.Empty)
                    {
                        data.Error = ErrorEnum.Err387_TMKN_UNKNOWN_PARAM_SIZE;
                        return null;
                    }

                    // An empty buffer after sizing to the type's width means no usable data
                    // (Err104).
                    byte[] paramBuffer = GetNormalSizeBuffer(GetBufferStandartParam(data), GetDataSizeByTypeCode(dataTypeCode));
                    if (paramBuffer.Length == 0)
                    {
                        data.Error = ErrorEnum.Err104;
                        return null;
                    }

                    paramValue = GetRawDataValue(paramBuffer.ToArray(), 0, (TypeCode)data.EquipTask.ReqParam.DataType);
                }
            }

            // Checked again because the fallback decoders may have set an error.
            if (data.Error != ErrorEnum.Ok && (int) data.Error != -1)
                return string.Empty;

            if (paramValue == null)
            {
                data.Error = ErrorEnum.Err104;
                return string.Empty;
            }

            // A value without a resolvable unit is rejected with Err105.
            var measureUnit = GetMeasureUnitInfo(data);
            if (measureUnit == null)
            {
                data.Error = ErrorEnum.Err105;
                return string.Empty;
            }

            var algorithmCode = data.EquipTask.ReqParam.AlgorithmCode;
            // Algorithm codes missing from the map leave the value unchanged.
            if (this.algorithmFuncs.ContainsKey(algorithmCode))
            {
                paramValue = this.algorithmFuncs[algorithmCode](paramValue);
            }

            string strParam = ConvertDataValueToStrValue(paramValue, true);
            // The numeric text and the unit name are joined by a tab.
            return $"{strParam}\t{measureUnit.Name}";
        }

        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            // Units are looked up from settings only when the request leaves the unit unspecified;
            // any other unit code falls through to null.
            if(data.EquipTask.ReqParam.MeasureUnitCode == (int)MeasureUnitTypeEnum.NotSpecified)
            {
                var settings = data.EquipTask.Equip.EquipDef.Settings;
                // Both settings must be present even though each parameter uses only one of them.
                var heatUnit = settings["MeasurementUnitOfHeat"];
                var consumptionUnit = settings["MeasurementUnitOfConsumption"];
                if (heatUnit == null || consumptionUnit == null)
                    return null;

                var paramNumber = data.EquipTask.ReqParam.ParamNumber;
                // Parameters 1001 and 1002 follow the heat setting, 1003 and 1004 the consumption
                // setting; e.g. heat "1" with 1002 gives MW. Values other than "0" and "1" give
                // null.
                if (paramNumber == 1001)
                {
                    switch (heatUnit)
                    {
                        case "0":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GCal];
                        case "1":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MWh];
                        default:
                            return null;
                    }
                }

                if (paramNumber == 1002)
                {
                    switch (heatUnit)
                    {
                        case "0":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GcalPerHour];
                        case "1":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MW];
                        default:
                            return null;
                    }
                }

                if (paramNumber == 1003)
                {
                    switch (consumptionUnit)
                    {
                        case "0":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Ton];
                        case "1":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.CubicMeter];
                        default:
                            return null;
                    }
                }

                if (paramNumber == 1004)
                {
                    switch (consumptionUnit)
                    {
                        case "0":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.TonPerHour];
                        case "1":
                            return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.CubicMeterPerHour];
                        default:
                            return null;
                    }
                }
            }

            // Parameter numbers outside 1001 to 1004 have no unit here.
            return null;
        }
        #endregion
    }
}
