/*
 * Decodes LoRa messages for parse-only tasks: every request is a single zero byte, and only
 * parse-only replies are read. Parameter 1000 takes one value from a list of code, length and
 * value entries. Parameter numbers from 1500 up decode an archive record, or its field names when
 * the structure is requested. Archive fields are cut from the message at each field's device
 * offset and size. Date fields are read as Unix time shifted by a minute offset taken from the
 * settings.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using ObvaTo.Data;
using ObvaTo.Guardant;
using static ObvaTo.Data.EquipTypeHelper;
using static ObvaTo.Data.MeasureUnitHelper;
using static ObvaTo.VspCommonHelper;

#endregion Using Directives

namespace ObvaTo.Drivers {
    public class VegaLoRaUnpackDriver : DriverStandartBaseValues {
        public static bool RoleDevicesLoaded = false;

        #region Methods

        public VegaLoRaUnpackDriver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo, Protocols.VegaLoRa) {
            return;
        }

        #region Overriden methods

        protected override void OnCompleteRequestData(ProcessRequestData data) {
        }

        /// <summary>
        /// A write with no value fails with ValueWriteIsEmpty; every other request becomes the
        /// single byte 0x00 with Error Ok.
        /// </summary>
        protected override void OnProcessRequest(ProcessRequestData data) {
            var equipTask = data.EquipTask;

            if (equipTask.RequestType == RequestTypeEnum.WriteValue && equipTask.ValueWrite == null) {
                data.Error = ErrorEnum.ValueWriteIsEmpty;
                return;
            }

            var request = new List<byte>();
            request.Add(0x00);

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Only parse-only tasks are handled here, and all of them end with Error Ok. Parameter
        /// 1000 gives one framed value, and 1500 and above give framed, joined archive values. Any
        /// other number stores an empty string. Tasks that are not parse-only leave data untouched.
        /// </summary>
        protected override void OnProcessResponse(ProcessResponseData data) {
            var parsed = String.Empty;
            if (data.EquipTask.IsParseOnly) {
                if (data.EquipTask.ReqParam.ParamNumber == 1000) {
                    parsed = DriverHelper.SetFrames(GetParsedParam(data));
                } else if (data.EquipTask.ReqParam.ParamNumber >= 1500) {
                    parsed = DriverHelper.SetFramesAndJoin(GetParsedArchiveFromLoRaMessage(data));
                }
                data.Value = parsed;
                data.Error = ErrorEnum.Ok;
                return;
            }
        }
        /// <summary>
        /// The message begins with a length byte, which is skipped. Entries follow, each a two-byte
        /// code, a one-byte length and that many value bytes: for 05 00 02 AA BB the code is 5 and
        /// the value is AA BB. The first entry whose code equals ReadCode is converted by DataType
        /// and passed through the registered algorithm, if one exists. If no entry matches, the
        /// value stays null.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data) {

            object paramValue = null;
            var dataType = (TypeCode)(data.EquipTask.ReqParam.DataType);
            var dataOffset = 0;
            var wholeDataLength = data.ResponseData[dataOffset];
            dataOffset += 1;

            while (dataOffset < data.ResponseData.Length) {
                // BitConverter uses machine byte order, which is low byte first on little-endian
                // hosts.
                var paramCode = BitConverter.ToUInt16(data.ResponseData.Skip(dataOffset).Take(2).ToArray(), 0);
                dataOffset += 2;
                var paramLength = data.ResponseData[dataOffset];
                dataOffset += 1;
                var paramValueBuffer = data.ResponseData.Skip(dataOffset).Take(paramLength).ToArray();
                dataOffset += paramLength;
                if (paramCode == data.EquipTask.ReqParam.ReadCode) {
                    paramValue = VspCommonHelper.GetRawDataValue(paramValueBuffer, 0, dataType);
                    if (!algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
                        break;
                    else
                        paramValue = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode](paramValue);

                    break;
                }
            }

            // Without a measure unit the result is ParseFailed and an empty string; otherwise the
            // value and its unit are joined by a tab.
            var measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null) {
                data.Error = ErrorEnum.ParseFailed;
                return String.Empty;
            }
            return String.Format("{0}\t{1}", ConvertDataValueToStrValue(paramValue, true), MeasureUnitHelper.MeasureUnitToString(measureUnitInfo));
        }
        /// <summary>
        /// Only fields that have both a stored type and a device type are decoded, and only when
        /// the first of them is a date. Otherwise the list stays empty.
        /// </summary>
        IEnumerable<string> GetParsedArchiveFromLoRaMessage(ProcessResponseData data) {
            var fieldValues = new List<string>();
            if (IsGetArchiveStructure(data)) {
                fieldValues = GetFieldNameStrings(data, true).ToList();
            } else {
                var fields = new List<TableFieldInfo>();
                fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();
                if (fields.Count > 0) {
                    if (fields[0].StoreNatural.DataType.Type == typeof(DateTime) || fields[0].StoreNatural.DataType.Type == typeof(DateTime?)) {
                        for (var i = 0; i < fields.Count; i++) {
                            var curValue = GetArchiveFieldValue(ref data, fields[i]);
                            fieldValues.Add(ConvertDataValueToStrValue(curValue, true));
                        }
                    }
                }
            }
            return fieldValues;
        }
        /// <summary>
        /// Copies Size bytes starting at the field's device Offset; a slice reaching past the
        /// message end makes Array.Copy throw.
        /// </summary>
        protected object GetArchiveFieldValue(ref ProcessResponseData data, TableFieldInfo fieldInfo) {
            var receivedBuffer = new byte[data.ResponseData.Length];
            Array.Copy(data.ResponseData, 0, receivedBuffer, 0, data.ResponseData.Length);
            var dataBuffer = new byte[fieldInfo.DataTypeRealDevice.Size];
            Array.Copy(receivedBuffer, fieldInfo.DataTypeRealDevice.Offset, dataBuffer, 0, fieldInfo.DataTypeRealDevice.Size);
            object result = null;
            if (fieldInfo.StoreNatural.DataType.Type == typeof(DateTime) || fieldInfo.StoreNatural.DataType.Type == typeof(DateTime?)) {
                // UnitCode9 is read as minutes to add, and as 0 when it does not parse. A value of
                // 180 therefore moves the decoded Unix time three hours later.
                int.TryParse(data.EquipTask.Equip.EquipDef.Settings["UnitCode9"], out var timeZone);
                result = UnixTimeStampToDateTime(BitConverter.ToUInt32(dataBuffer, 0)).AddMinutes(timeZone);
            } else {
                var typeCode = Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
                // Values that are not dates are resized to the standard width of their type code
                // before conversion.
                var normalSize = VspCommonHelper.GetDataSizeByTypeCode(typeCode);
                dataBuffer = GetNormalSizeBuffer(dataBuffer, normalSize);
                result = VspCommonHelper.GetRawDataValue(dataBuffer, 0, typeCode);
            }
            return result;
        }
        #endregion Overriden methods
        #endregion Methods

        protected override void OnProcessRequestReadInternal(ProcessRequestData data) {
            throw new NotSupportedException();
        }
    }
}
