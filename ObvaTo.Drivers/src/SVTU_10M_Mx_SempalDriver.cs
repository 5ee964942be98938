/*
 * Decodes one parameter from an SVTU device response into the text "value<TAB>unit", and maps
 * archive column numbers to parameter names. GetParsedParam takes the cleaned response bytes from
 * the base class and chooses a decoding based on the request's function number and read code. It
 * then resolves the measure unit, which the UnitCode2 equipment setting can override for kilowatt
 * parameters. Every failure sets data.Error and returns an empty string.
 * GetParametersForArchiveType returns one column layout for the hour archive and a different one
 * for all other archive types.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class SVTU_10M_Mx_SempalDriver : SVTU_SempalBaseDriver
    {
        public byte RequestByte485;
        public SVTU_10M_Mx_SempalDriver(EquipTypeInfo equipTypeInfo, Sempal232Protocol SempalProtocol) : base(equipTypeInfo, SempalProtocol) { }

        protected override string GetParsedParam(ProcessResponseData data)
        {
            object dataVal = null;
            string paramValue = string.Empty;
            var bytes = GetClearedData(data);
            byte[] answer;
            MeasureUnitInfo measureUnitInfo;

            TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
            var rawDataSize = data.EquipTask.ReqParam.RawDataSize;

            // смещение относительно первого относимого в текущему параметру байта в массиве ответа
            var i = 0;
            // A configured RawDataOffset replaces the default start of 0, but the 0x1A branch
            // ignores it and the 0x3F branch reads its first value at a fixed position.
            if (data.EquipTask.ReqParam.RawDataOffset.HasValue)
            {
                i = data.EquipTask.ReqParam.RawDataOffset.Value;//смещение полезного содержимого
            }
            //ДВРД параметры
            if (data.EquipTask.ReqParam.FunctionNumber == 0x30)
            {
                switch (data.EquipTask.ReqParam.ReadCode)
                {
                    case 0x3C://ver
                        // The text runs from i up to the first byte equal to 9 at or after i. For
                        // example, with i=2 and that byte at index 7, bytes 2..6 (five bytes) are
                        // decoded as ASCII.
                        answer = new byte[Array.IndexOf(bytes, (byte)9, i) - i];
                        Array.Copy(bytes, i, answer, 0, answer.Length);
                        dataVal = System.Text.Encoding.ASCII.GetString(answer);
                        break;
                    case 0x3D://tof
                        answer = new byte[data.EquipTask.ReqParam.RawDataSize];
                        // The date starts just past the first byte 9 and spans RawDataSize bytes.
                        // ParseExact throws unless the text matches "dd/MM/yyyy HH:mm" exactly,
                        // which is 16 characters.
                        i = Array.IndexOf(bytes, (byte)9, i) + 1;
                        Array.Copy(bytes, i, answer, 0, answer.Length);
                        dataVal = DateTime.ParseExact(System.Text.Encoding.ASCII.GetString(answer), "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                        break;
                    case 0x3E://chacc
                        // The value begins right after the first zero byte found at or after i and
                        // is read using the parameter's declared type.
                        i = Array.IndexOf(bytes, (byte)0x00, i) + 1;
                        dataVal = VspCommonHelper.GetRawDataValue(bytes, i, typeCode);
                        break;
                    case 0x3F:
                        // The first number always comes from index 2, and the second from the byte
                        // after the first zero at or after i. The second is appended only when it
                        // is above zero, so 5 and 3 give "5/3", while 5 and 0 give "5".
                        dataVal = ConvertDataValueToStrValue(VspCommonHelper.GetRawDataValue(bytes, 2, TypeCode.Byte), true);
                        i = Array.IndexOf(bytes, (byte)0x00, i) + 1;
                        var secondPac = VspCommonHelper.GetRawDataValue(bytes, i, TypeCode.Byte);
                        if (Convert.ToUInt16(secondPac) > 0)
                        {
                            dataVal += "/" + ConvertDataValueToStrValue(secondPac, true);
                        }
                        break;
                    case 0x40://tpow
                        // This skips the zero byte plus the two bytes after it, then reads the
                        // value using the declared type.
                        i = Array.IndexOf(bytes, (byte)0x00, i) + 3;
                        dataVal = VspCommonHelper.GetRawDataValue(bytes, i, typeCode);
                        break;
                    default:
                        dataVal = VspCommonHelper.GetRawDataValue(bytes, i, typeCode);
                        break;
                }
            }
            //СПТ параметры
            else
            if (data.EquipTask.ReqParam.FunctionNumber == 0x1A)
            {
                // In this layout, byte 0 gives the payload length, byte 3 gives the type code
                // passed to GetValueFromBytes, and the payload starts at index 4. For example,
                // bytes[0]=4 copies bytes 4..7.
                i = 4;
                int dataTypeKod = bytes[3];
                answer = new byte[bytes[0]];
                Array.Copy(bytes, i, answer, 0, answer.Length);
                dataVal = GetValueFromBytes(answer, dataTypeKod);
            }
            else
            // Регистры 4х
            if (data.EquipTask.ReqParam.FunctionNumber == 0x02)
            {
                dataVal = VspCommonHelper.GetRawDataValue(bytes, i, typeCode);
            }
            // A null value here means the function number matched none of the three branches, or
            // the chosen decoding produced null.
            if (dataVal == null)
            {
                data.Error = ErrorEnum.UnknownParametrDataType;
                return string.Empty;
            }
            // The base class unit lookup comes first, so even a kilowatt parameter fails here if
            // that lookup returns null.
            measureUnitInfo = GetMeasureUnitInfo(data);
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.WrongMeasureUnitOfResponseParameter;
                return string.Empty;
            }
            // Для мощности МКЛ-022 (расход УППГ-6)
            if (data.EquipTask.ReqParam.MeasureUnitCode == (int)MeasureUnitTypeEnum.кВт)
            {
                // For kilowatt parameters, the unit depends on both the parameter's unit group and
                // the UnitCode2 setting. For example, MassFlow with "1" becomes куб_м_ч. Any other
                // setting value or group yields null, which is reported as an invalid setting.
                MeasureUnitTypeEnum? unitCode = data.EquipTask.ReqParam.MeasureUnitGroup switch
                {
                    (int)MeasureUnitGroupEnum.MassFlow => data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] switch
                    {
                        "0" => MeasureUnitTypeEnum.т_ч,
                        "1" => MeasureUnitTypeEnum.куб_м_ч,
                        _ => default(MeasureUnitTypeEnum?)
                    },
                    (int)MeasureUnitGroupEnum.Energy => data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] switch
                    {
                        "0" => MeasureUnitTypeEnum.кВт,
                        "1" => MeasureUnitTypeEnum.Гкал_ч_,
                        _ => default(MeasureUnitTypeEnum?)
                    },
                    (int)MeasureUnitGroupEnum.Volume => data.EquipTask.Equip.EquipDef.Settings["UnitCode2"] switch
                    {
                        "0" => MeasureUnitTypeEnum.куб_м,
                        "1" => MeasureUnitTypeEnum.т,
                        _ => default(MeasureUnitTypeEnum?)
                    },
                    _ => default(MeasureUnitTypeEnum?)
                };
                if (!unitCode.HasValue)
                {
                    data.Error = ErrorEnum.InvalidMKL022_UnitCodeSetting;
                    return string.Empty;
                }
                // The overriding unit must also exist in MeasureUnitHelper.MeasureUnits, or the
                // response is rejected.
                if (!MeasureUnitHelper.MeasureUnits.TryGetValue(unitCode.Value, out measureUnitInfo))
                {
                    data.Error = ErrorEnum.UnknownMeasureUnitCodeOfProgramResponse;
                    return string.Empty;
                }
            }
            // The value and the unit name are joined by a tab, and that string is the only
            // successful result.
            paramValue = $"{ConvertDataValueToStrValue(dataVal, true)}\t{measureUnitInfo.Name}";
            return paramValue;
        }

        /// <summary>
        /// Keys are column numbers in the archive record and values are parameter names. Some
        /// numbers are absent, such as 25–28 in the hour layout.
        /// </summary>
        protected override Dictionary<int, string> GetParametersForArchiveType(ArchiveTypeEnum ArchiveType)
        {
            if (ArchiveType == ArchiveTypeEnum.Hour)
            {
                return new Dictionary<int, string>
                {
                    { 1, "Time" }, { 2, "M1" }, { 3, "M2" }, { 4, "t1" }, { 5, "t2" }, { 6, "t3" }, { 7, "t4" }, { 8, "t5" }, { 9, "t6" }, { 10, "tхв" }, { 11, "W1" }, { 12, "W2" }, { 13, "Tвкл" }, { 14, "Tраб" }, { 15, "Tош_кан1" }, { 16, "Tош_кан2" }, { 17, "Tош1" }, { 18, "Ош1" }, { 19, "Tош2" }, { 20, "Ош2" }, { 21, "Tош3" }, { 22, "Ош3" }, { 23, "P1" }, { 24, "P2" }, { 29, "tгвс" }, { 30, "Pконст1" }, { 31, "Pконст2" }
                };
            }
            else
            {
                // Outside the hour archive, P1 and P2 move to 17 and 18, and the error pairs shift
                // to 24–33 and grow from three to five. Columns 19–23 are left unmapped.
                return new Dictionary<int, string>
                {
                    { 1, "Time" }, { 2, "M1" }, { 3, "M2" }, { 4, "t1" }, { 5, "t2" }, { 6, "t3" }, { 7, "t4" }, { 8, "t5" }, { 9, "t6" }, { 10, "tхв" }, { 11, "W1" },
                    { 12, "W2" }, { 13, "Tвкл" }, { 14, "Tраб" }, { 15, "Tош_кан1" }, { 16, "Tош_кан2" }, { 17, "P1" }, { 18, "P2" }, { 24, "Tош1" }, { 25, "Ош1" },
                    { 26, "Tош2" }, { 27, "Ош2" }, { 28, "Tош3" }, { 29, "Ош3" }, { 30, "Tош4" }, { 31, "Ош4" }, { 32, "Tош5" }, { 33, "Ош5" }, { 34, "tгвс" },
                    { 35, "Pконст1" }, { 36, "Pконст2" }
                };
            }
        }
    }
}
