/*
 * Builds Modbus RTU requests for a gas-metering device and turns its replies into display strings.
 * A plain parameter is read with function 0x03 and decoded by GetParsedParam, which may choose the
 * measure unit from the sensor format or unit group. An archive row takes two exchanges tracked by
 * EquipTask.Stage. In stage 0, a 0x10 write sends the row's Unix time, the register code and the
 * channel. Once the device acknowledges 4 registers, Stage becomes 1 and a read of 168 registers
 * follows. Its reply is checked against the row's time, parsed field by field, and Stage is reset
 * to 0. A Modbus exception code 4 is reported as a row with no data rather than as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Drivers.Ports;
using ObvaTo.Data;
using System.Text;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер прибора mIRGA2
    /// </summary>
    public class Irga2Driver : DriverStandartBaseValues
    {
        /// <summary>
        /// These are values of ReqParam.Format that select request layouts, decodings and measure
        /// units.
        /// </summary>
        public const int FORMAT_ARCHIVE = 65;
        public const int FORMAT_EXPENSESENSOR = 300;
        public const int FORMAT_PRESSURESENSOR = 301;
        public const int FORMAT_DEVICEMODIFICATION = 302;

        public Irga2Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.ModBusRTU)
        { }

        /// <summary>
        /// Every frame starts with a zero address byte and ends with two zero bytes in the CRC
        /// position. The archive and device-modification formats build their own middle part, and
        /// all other parameters get a 0x03 register read.
        /// </summary>
        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            List<byte> request = new List<byte>();
            request.Add(0x00);

            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                ProcessArchiveRequest(data, request);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_DEVICEMODIFICATION)
            {
                // The device-modification request is just the configured function number, with no
                // register address or count.
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            }
            else
            {
                TypeCode type = (TypeCode)data.EquipTask.ReqParam.DataType;
                if (type == TypeCode.Empty)
                {
                    data.Error = ErrorEnum.ERROR_UNIT_TYPEISNOTDEFINED;
                    return;
                }
                request.Add(0x03);
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                int count = 0;
                if (type == TypeCode.String || type == TypeCode.DateTime)
                {
                    count = data.EquipTask.ReqParam.RawDataSize;
                }
                else
                {
                    count = VspCommonHelper.GetDataSizeByTypeCode(type);
                }
                if (count == 0)
                {
                    data.Error = ErrorEnum.ERROR_DEVICE_INCORRECT_SIZE_VALUE_TABLE;
                    return;
                }
                // Bytes are rounded up to 16-bit registers; for example, 3 bytes give 2 registers.
                count = count % 2 == 0 ? count >> 1 : (count + 1) >> 1;
                request.Add((byte)(count >> 8));
                request.Add((byte)(count & 0xFF));
            }

            request.Add(0x00);
            request.Add(0x00);

            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Adds the function and payload for an archive exchange. Which exchange is built depends
        /// on IsGetArchiveStructure and on EquipTask.Stage.
        /// </summary>
        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            if (data.EquipTask.ReqParam.ArrayFormat == (int)Irga2ReqParamsArrayFormatCode.iGetStructure)
            {
                // A structure request reads 2 registers starting at register 0x0004.
                if (IsGetArchiveStructure(data))
                {
                    request.Add(0x03);
                    request.Add(0x00);
                    request.Add(0x04);
                    request.Add(0x00);
                    request.Add(0x02);
                    return;
                }
                // Stage 0 writes 4 registers (8 bytes) at 0x0700. The bytes are the 4-byte
                // timestamp, the 2-byte ReadCode and the 2-byte channel.
                if (data.EquipTask.Stage == 0)
                {
                    request.Add(0x10);
                    request.Add(0x07);
                    request.Add(0x00);
                    request.Add(0x00);
                    request.Add(0x04);
                    request.Add(0x08);

                    // The row's time goes out as a Unix timestamp. The bytes from BitConverter are
                    // reversed so the device gets them most significant first on a little-endian
                    // host.
                    int t = data.EquipTask.RowKey.GetTime().DateTimeToUnixTimeStamp();
                    request.AddRange(BitConverter.GetBytes(t).Reverse()); // Reverse - чтение пакета в обратном порядке

                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                    request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                    // The configured channel is 1-based and is sent 0-based; for example, channel
                    // 1 is sent as 0x0000.
                    request.Add((byte)((data.EquipTask.ReqParam.ChannelNumber - 1) >> 8));
                    request.Add((byte)((data.EquipTask.ReqParam.ChannelNumber - 1) & 0xFF));
                }
                else
                {
                    // Stage 1 reads 168 registers (336 bytes) back from register 0x0700.
                    request.Add(0x03);
                    request.Add(0x07);
                    request.Add(0x00);
                    request.Add(0x00);
                    request.Add(168);
                }
            }
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            string value = string.Empty;
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                // Exception code 4 is turned into a successful row of no-data strings for the
                // requested time. Other codes are mapped into ErrorEnum by adding 270.
                if (data.ResponseData[2] == 4)
                {
                    value = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask.RowKey.GetTime()));
                    data.TableKey = data.EquipTask.RowKey;
                    data.Value = value;
                    data.Error = ErrorEnum.Ok;
                    return;
                }
                else
                {
                    data.Error = (ErrorEnum)(270 + data.ResponseData[2]);
                    return;
                }
            }
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                value = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            }
            else
            {
                value = DriverHelper.SetFrames(GetParsedParam(data));
            }
            // If parsing set a real error, no value or key is stored.
            if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok) return;
            data.TableKey = data.EquipTask.RowKey;
            data.Value = value;
            data.Error = ErrorEnum.Ok;
        }

        /// <summary>
        /// Parses an archive reply according to the current stage. In stage 0 it checks the write
        /// acknowledgement and, on success, builds the stage-1 request through OnProcessRequest,
        /// returning an empty list. In stage 1 it returns either no-data strings or a timestamp
        /// followed by field values.
        /// </summary>
        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            List<string> values = new List<string>();
            if (IsGetArchiveStructure(data))
            {
                values = GetFieldNameStrings(data, true).ToList();
            }
            else
            {
                if (data.EquipTask.Stage == 0)
                {
                    // Bytes 4 and 5 of a write-multiple-registers reply are the big-endian count
                    // of registers written. Anything other than the 4 sent is treated as a
                    // rejected time.
                    int code = BitConverter.ToUInt16(data.ResponseData.Skip(4).Take(2).Reverse().ToArray(), 0);
                    if (code == 4)
                    {
                        // Stage is advanced before OnProcessRequest is called, so that the request
                        // built for the same data is the 168-register read.
                        data.EquipTask.Stage++;
                        OnProcessRequest(data);
                        return values;
                    }
                    else
                    {
                        data.Error = ErrorEnum.ERROR_DEVICE_UNKNOWN_TIME_FORMAT;
                    }
                }
                else
                {
                    DateTime time1, time2;
                    // Unreadable record times yield a no-data row at the requested time.
                    if (!FillDateTimeFromArchive(out time1, out time2, data))
                    {
                        values = GetStringsNoData(data.EquipTask.RowKey.GetTime()).ToList();
                    }
                    else
                    {
                        // The record's time and the row's expected time are both reduced to
                        // contract-period starts. Any difference means the device returned another
                        // record, which is reported as no data at the row's contract-end time.
                        ArchiveTimeStamp requiredRecord = data.EquipTask.TableContractTime.TimeToContractStart(time1);
                        ArchiveTimeStamp formatRecord = data.EquipTask.TableContractTime.ArchiveToContractStart(data.EquipTask.TimeStampRow);
                        //если не совпадает время
                        if (ArchiveTimeStamp.GetDifferenceAbs(formatRecord, requiredRecord) != 0)
                        {
                            values = GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(formatRecord)).ToList();
                        }
                        else
                        {
                            values.Add(data.EquipTask.TableContractTime.ContractStartToContractEndTime(formatRecord).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                            values.AddRange(ParseArchive(data));
                        }
                    }
                    // Stage is reset after every stage-1 reply so that the next row starts again
                    // with the write.
                    data.EquipTask.Stage = 0;
                }
            }
            return values;
        }

        /// <summary>
        /// Reads one value for each archive field that has both a device data type and a store
        /// setting. Each value is taken from ResponseData at the field's own Offset, which counts
        /// from the start of the frame. The values are returned as strings in field order.
        /// </summary>
        private IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            List<string> values = new List<string>();
            IEnumerable<TableFieldInfo> fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null);
            object objVal = null;
            // The first qualifying field is skipped. GetParsedArchive supplies the record
            // timestamp as the first value instead.
            foreach (TableFieldInfo field in fields.Skip(1))
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    TypeCode type = Type.GetTypeCode(field.DataTypeRealDevice.Type);
                    if (type != TypeCode.Empty)
                    {
                        int count = field.DataTypeRealDevice.Size;
                        byte[] byteBuffer = new byte[count];
                        Array.Copy(data.ResponseData, field.DataTypeRealDevice.Offset, byteBuffer, 0, count);
                        byteBuffer = ModBusRTUProtocol.SwapByte(byteBuffer, 1);
                        objVal = VspCommonHelper.GetRawDataValue(byteBuffer, 0, type);
                    }
                    values.Add(ConvertDataValueToStrValue(objVal, true));
                }
            }
            return values;
        }

        /// <summary>
        /// Reads two Unix timestamps from response bytes 7 to 10 and 11 to 14, reordered by
        /// SwapByte, and converts them to DateTime. Any exception sets both to MinValue and returns
        /// false.
        /// </summary>
        private bool FillDateTimeFromArchive(out DateTime dateOfRequiredRecvord, out DateTime formationDateOfRecord, ProcessResponseData data)
        {
            byte[] buf1 = new byte[4];
            byte[] buf2 = new byte[4];
            Array.Copy(data.ResponseData, 7, buf1, 0, 4);
            buf1 = ModBusRTUProtocol.SwapByte(buf1, 1);
            Array.Copy(data.ResponseData, 11, buf2, 0, 4);
            buf2 = ModBusRTUProtocol.SwapByte(buf2, 1);
            try
            {
                object val = VspCommonHelper.GetRawDataValue(buf1, 0, TypeCode.UInt32);
                dateOfRequiredRecvord = EquipTypeHelper.UnixTimeStampToDateTime((uint)val);
                val = VspCommonHelper.GetRawDataValue(buf2, 0, TypeCode.UInt32);
                formationDateOfRecord = EquipTypeHelper.UnixTimeStampToDateTime((uint)val);
                return true;
            }
            catch
            {
                dateOfRequiredRecvord = DateTime.MinValue;
                formationDateOfRecord = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Decodes one parameter from the data that starts at index 3 plus RawDataType. It uses
        /// ASCII text for the device modification, a Unix timestamp for format 100, and
        /// GetRawDataValue otherwise. It returns the value and the unit joined by a tab.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object result = null;
            int sizeData = 0;
            TypeCode type = (TypeCode)data.EquipTask.ReqParam.DataType;
            //резкодировка полученного байтового массива в данные прочитанного параметра
            if ((int)type != (int)DataTypeCode.dtEmpty)
            {
                if (data.EquipTask.ReqParam.RawDataSize == 0) // для байта размером 0 задается тип данных и он берется из типа, длина данных из типа
                {
                    sizeData = VspCommonHelper.GetDataSizeByTypeCode(type);
                }
                else   // для битовой маски сравнения выбирается ReqParams.RawDataSize
                {
                    sizeData = data.EquipTask.ReqParam.RawDataSize;
                }
                byte[] dataBuffer = new byte[sizeData];
                // данные в next_val[[]] начинаются с метки 3
                Array.Copy(data.ResponseData, 3 + data.EquipTask.ReqParam.RawDataType, dataBuffer, 0, sizeData);
                // The copied bytes are reordered with SwapByte before any decoding.
                dataBuffer = ModBusRTUProtocol.SwapByte(dataBuffer, 1);
                if (data.EquipTask.ReqParam.Format == FORMAT_DEVICEMODIFICATION)
                {
                    // Zero padding is removed from the ASCII text.
                    result = Encoding.ASCII.GetString(dataBuffer, 0, dataBuffer.Length)
                        .Replace("\0", "");
                }
                else if (data.EquipTask.ReqParam.Format == 100)
                {
                    // A conversion failure sets ERROR_DEVICE_UNKNOWN_TIME_FORMAT and returns an
                    // empty string before any unit lookup.
                    try
                    {
                        result = EquipTypeHelper.UnixTimeStampToDateTime(BitConverter.ToUInt32(dataBuffer.ToArray(), 0));
                    }
                    catch
                    {
                        data.Error = ErrorEnum.ERROR_DEVICE_UNKNOWN_TIME_FORMAT;
                        return string.Empty;
                    }
                }
                else result = VspCommonHelper.GetRawDataValue(dataBuffer, 0, type);
            }
            // расшифровка параметров
            MeasureUnitInfo measureUnitInfo;
            // For measure-unit code 36, the unit is derived locally instead of being taken from
            // the configuration.
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
            {
                measureUnitInfo = ChooseMeasureUnit(data);
            }
            else
            {
                measureUnitInfo = GetMeasureUnitInfo(data);
            }

            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.ERROR_NOT_MEASUREUNIT;
                return string.Empty;
            }
            return $"{ConvertDataValueToStrValue(result, true)}\t" + $"{MeasureUnitHelper.MeasureUnitToString(measureUnitInfo)}";
        }

        /// <summary>
        /// The two sensor formats force m³/h-type flow and MPa. Otherwise MeasureUnitGroup selects
        /// a fixed unit. An unmapped group gives ERROR_DEVICE_INTERNAL_DATA and a unit missing from
        /// MeasureUnits gives ERROR_IN_PROGRAM, and both cases return null.
        /// </summary>
        private MeasureUnitInfo ChooseMeasureUnit(ProcessResponseData data)
        {
            MeasureUnitInfo measureUnitInfo;
            MeasureUnitTypeEnum measureUnitType;
            if (data.EquipTask.ReqParam.Format == FORMAT_EXPENSESENSOR)
            {
                measureUnitType = MeasureUnitTypeEnum.MU_RASHOD1CHASM3;
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_PRESSURESENSOR)
            {
                measureUnitType = MeasureUnitTypeEnum.MU_MPA;
            }
            else
            switch ((MeasureUnitGroup)data.EquipTask.ReqParam.MeasureUnitGroup.GetValueOrDefault())
            {
                case MeasureUnitGroup.muRASHOD:
                    measureUnitType = MeasureUnitTypeEnum.MU_CHASM3;
                    break;
                case MeasureUnitGroup.muPRESSURE:
                    measureUnitType = MeasureUnitTypeEnum.MU_KGSM2;
                    break;
                case MeasureUnitGroup.muTEMPERATURE:
                    measureUnitType = MeasureUnitTypeEnum.MU_GRADK;
                    break;
                case MeasureUnitGroup.muBAR:
                    measureUnitType = MeasureUnitTypeEnum.MU_BAR;
                    break;
                case MeasureUnitGroup.muVOLUME:
                    measureUnitType = MeasureUnitTypeEnum.MU_M3;
                    break;
                case MeasureUnitGroup.muPOWER:
                    measureUnitType = MeasureUnitTypeEnum.MU_KWTCHAS;
                    break;
                case MeasureUnitGroup.muENERGY:
                    measureUnitType = MeasureUnitTypeEnum.MU_GKALS;
                    break;
                default:
                    data.Error = ErrorEnum.ERROR_DEVICE_INTERNAL_DATA;
                    return null;
            }
            // The chosen type must also exist in MeasureUnitHelper.MeasureUnits to produce a unit
            // description.
            if (!MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnitType, out measureUnitInfo))
            {
                data.Error = ErrorEnum.ERROR_IN_PROGRAM;
                return null;
            }
            return measureUnitInfo;
        }
    }
}
