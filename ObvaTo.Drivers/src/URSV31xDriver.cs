/*
 * Driver whose request is a single zero byte and whose response is decoded from ReqParam. ReadCode
 * is the byte offset of the value, and Format selects how the bytes are read. OnProcessResponse
 * turns the value into text of the form tab, value, tab, measure unit, form feed, using
 * ConvertDataValueToStrValue for the value and GetMeasureUnitInfo for the unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class URSV31xDriver : ObvaTo.Drivers.Driver
    {
        public static bool RoleDevicesLoaded = false;

        public URSV31xDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.VegaUrsv311) {}

        /// <summary>
        /// Empty override, so nothing is added at the completion step and the request stays the
        /// single byte built in OnProcessRequest.
        /// </summary>
        protected override void OnCompleteRequestData(ObvaTo.Drivers.ProcessRequestData data)
        {
        }

        protected override void OnProcessRequest(ObvaTo.Drivers.ProcessRequestData data)
        {
            var task = data.EquipTask;
            // A write with no value is refused before any request bytes are set. A write with a
            // value gets the same one-byte request as a read.
            if (task.RequestType == RequestTypeEnum.Write && task.ValueWrite == null)
            {
                //Нет значения для записи (нет запрашиваемой или она неверна)
                data.Error = ErrorEnum.WrongRequestValueWrite;
                return;
            }

            var reqData = new List<byte>();
            reqData.Add(0);

            data.RequestData = new byte[reqData.Count];
            reqData.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        protected override void OnProcessResponse(ObvaTo.Drivers.ProcessResponseData data)
        {
            // For the default path, DataType is taken as a TypeCode and the value is read at
            // offset ReadCode.
            var tc = (TypeCode)data.EquipTask.ReqParam.DataType;
            object dataValue = null;

            // Format 100 reads 4 bytes starting at ReadCode as a time value.
            if (data.EquipTask.ReqParam.Format == 100)
                dataValue = EquipTypeHelper.TimeTypeFToDateTime(data.ResponseData.Skip(data.EquipTask.ReqParam.ReadCode).Take(4).ToArray());
            else if (data.EquipTask.ReqParam.Format == 17)
            {
                dataValue = VspCommonHelper.GetRawDataValue(data.ResponseData, data.EquipTask.ReqParam.ReadCode, TypeCode.UInt16);
                // Format 17 reads a UInt16 at ReadCode and accepts only 13824, answering with a
                // fixed name and "-" as unit. Any other value gives ModuleTypeInvalid.
                if ((ushort)dataValue == 13824)//GALLEZA 78.00.XX.XX
                {
                    data.Error = ErrorEnum.Ok;
                    data.Value = "\tGALLEZA 78.00.XX.XX\t-\f";
                    return;
                }
                else
                {
                    data.Error = ErrorEnum.ModuleTypeInvalid;
                    data.Value = string.Empty;
                    return;
                }
            }
            else if (data.EquipTask.ReqParam.Format == 888)
            {
                // Format 888 takes 8 bytes at ReadCode and reverses them before reading a UInt64
                // from offset 0, so the byte order is the opposite of what the helper applies to
                // the raw buffer.
                var buf = data.ResponseData.Skip(data.EquipTask.ReqParam.ReadCode).Take(8).ToArray();
                Array.Reverse(buf);
                dataValue = VspCommonHelper.GetRawDataValue(buf, 0, TypeCode.UInt64);
            }
            else
                dataValue = VspCommonHelper.GetRawDataValue(data.ResponseData, data.EquipTask.ReqParam.ReadCode, tc);

            if (dataValue == null)
            {
                data.Error = ErrorEnum.ReceivedDataEmptyCheckRequestedParam;
                data.Value = string.Empty;
                return;
            }

            // A value is reported only together with a resolved measure unit. Without one the read
            // fails with MeasureUnitDetectError.
            var measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.MeasureUnitDetectError;
                data.Value = string.Empty;
                return;
            }

            data.Error = ErrorEnum.Ok;
            data.Value = string.Format("\t{0}\t{1}\f", ConvertDataValueToStrValue(dataValue), measureUnitInfo.Name);
        }

        /// <summary>
        /// DateTime values are written as day.month.year with 24-hour time in the Russian culture,
        /// and others use ToString. Cancel exceptions are always rethrown. Other exceptions are
        /// rethrown unless throwOnError is false, in which case null is returned.
        /// </summary>
        protected virtual string ConvertDataValueToStrValue(object dataValue, bool throwOnError = true)
        {
            try
            {
                if (dataValue == null) return string.Empty;

                if (dataValue is DateTime) return((DateTime)dataValue).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu);
                else return dataValue.ToString();
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                if (throwOnError) throw;
                else return null;
            }
        }
    }
}
