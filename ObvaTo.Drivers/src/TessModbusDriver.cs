/*
 * Builds read requests and decodes replies for a device spoken to over Modbus RTU.
 * OnProcessRequestReadInternal picks a request layout from ReqParam.Format: an archive record, an
 * identification string, or a register read sized from the raw data type. OnProcessResponse either
 * turns a Modbus exception reply into an error or passes the payload to GetParsedArchive or
 * GetParsedParam. Both directions branch on the same Format value, so a format's request and its
 * parser must change together. Parsed text reaches data.Value as framed strings, and data.Error
 * decides whether it is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class TessModbusDriver : DriverStandartBaseValues
    {
        #region Читаемые форматы
        /// <summary>
        /// Format codes compared with ReqParam.Format to choose both the request layout and the
        /// parsing branch; formats 100 and 102 are tested as bare numbers in GetParsedParam rather
        /// than through constants here.
        /// </summary>
        public const int FORMAT_ARCHIVE = 0x41;
        public const int FORMAT_DEVICE_IDENTIFIER = 0x12C;
        public const int FORMAT_USER_SERIAL_NUMBER = 0x12D;
        public const int FORMAT_PRESENT_TEMPERATURE = 0x12E;
        public const int FORMAT_PRESENT_PRESSURE_CONST = 0x12F;
        public const int FORMAT_ERROR_STATUS = 0x130;
        public const int FORMAT_WORKTIME = 0x131;
        public const int FORMAT_MEASURE_SCHEME = 0x132;
        public const int FORMAT_TEMPERATURE_COLD_WATER = 0x133;
        public const int FORMAT_PRESSURE_COLD_WATER = 0x134;
        public const int FORMAT_NETWORK_ADDRESS = 0x135;
        public const int FORMAT_BAUD_RATE = 0x136;
        public const int FORMAT_CONTRACT_DAY = 0x137;
        public const int FORMAT_CONTRACT_HOUR = 0x138;
        public const int FORMAT_SERIAL_NUMBER_FUNC_17 = 0x139;
        public const int FORMAT_PRESENT_PRESSURE_SETTING = 0x13A;
        #endregion

        /// <summary>
        /// Fixes the protocol to Modbus RTU for every instance; the equipment type info supplies
        /// table definitions used later by ParseArchive.
        /// </summary>
        public TessModbusDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.ModBusRTU)
        {
        }

        protected override void OnProcessRequestReadInternal(ProcessRequestData data)
        {
            // The frame is assembled as address, body, then two trailing bytes, and copied into
            // RequestData at the end.
            var request = new List<byte>();
            request.Add(0x00);   //Network address
            // Archive requests carry a timestamp instead of a register address, so they get their
            // own builder.
            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                ProcessArchiveRequest(data, request);
            }
            else if (data.EquipTask.ReqParam.Format == FORMAT_DEVICE_IDENTIFIER || data.EquipTask.ReqParam.Format == FORMAT_USER_SERIAL_NUMBER || data.EquipTask.ReqParam.Format == FORMAT_SERIAL_NUMBER_FUNC_17)
            {
                // Identification formats send only the function number, with no address or
                // register count.
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            }
            else
            {
                // A plain register read needs a raw data type to size the reply; without one the
                // request is rejected with RS002 and no RequestData is set.
                if (data.EquipTask.ReqParam.RawDataType == (int)TypeCode.Empty)
                {
                    data.Error = ErrorEnum.EquipErrorRS002;
                    return;
                }
                request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
                request.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
                // An explicit RawDataSize wins; otherwise the byte size is derived from the type
                // code, and zero means the type has no known size.
                var size = data.EquipTask.ReqParam.RawDataSize > 0 ? data.EquipTask.ReqParam.RawDataSize : VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.RawDataType);
                if (size == 0)
                {
                    data.Error = ErrorEnum.EquipErrorRS008;
                    return;
                }
                // Converts bytes to 16-bit registers, rounding up: 4 bytes give 2 registers, 3
                // bytes give (3+1)>>1 = 2, since + binds tighter than >>.
                size = size % 2 == 0
                    ? size >> 1
                    : size + 1 >> 1;
                // The register count goes out high byte first, as the read code does above.
                request.Add((byte)(size >> 8));
                request.Add((byte)(size & 0xFF));
            }

            // Placeholders for the two control bytes, left zero here.
            request.Add(0x00);   //контрольный байт 
            request.Add(0x00);   //контрольный байт 
            data.RequestData = new byte[request.Count];
            request.CopyTo(data.RequestData);
            data.Error = ErrorEnum.Ok;
        }

        private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            // A structure request uses a fixed byte sequence that ignores FunctionNumber and the
            // row time.
            if (IsGetArchiveStructure(data))
            {
                request.Add(0x03);
                request.Add(0x00);
                request.Add(0x6D);
                request.Add(0x00);
                request.Add(0x03);

                return;
            }

            request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
            // Record time is taken from the row key and sent one byte per field in the order
            // minute, hour, day, month, with the year sent minus 2000.
            var time = data.EquipTask.RowKey.GetTime();
            request.Add((byte)time.Minute);
            request.Add((byte)time.Hour);
            request.Add((byte)time.Day);
            request.Add((byte)time.Month);
            request.Add((byte)(time.Year - 2000));
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            var value = string.Empty;

            //Прибор вернул код ошибки
            if ((data.ResponseData[1] & 0x80) > 0)
            {
                // Exception code 2 on an archive read is not an error: the row is filled with
                // no-data strings and reported as Ok.
                if (data.ResponseData[2] == 2)
                {
                    if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
                    {
                        //Пустой архив (контракт не начался)
                        var timeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(data.EquipTask.TimeStampRow);
                        data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeStamp));
                        value = DriverHelper.SetFramesAndJoin(GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeStamp)));
                        data.Value = value;
                        data.Error = ErrorEnum.Ok;
                    }
                    else data.Error = ErrorEnum.Err270_ModBus + data.ResponseData[2];
                }
                else data.Error = ErrorEnum.Err270_ModBus + data.ResponseData[2];

                return;
            }

            if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
            {
                value = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
            }
            else
            {
                value = DriverHelper.SetFrames(GetParsedParam(data));
            }

            // The parsers may set their own errors, such as RD002 or RD005; only RS001 or Ok lets
            // the value through, and both end up as Ok.
            if (data.Error == ErrorEnum.EquipErrorRS001 || data.Error == ErrorEnum.Ok)
            {
                // The key becomes the task's row key even when archive parsing has already set a
                // TableKey.
                data.TableKey = data.EquipTask.RowKey;
                data.Value = value;
                data.Error = ErrorEnum.Ok;
            }
        }

        /// <summary>
        /// Returns "value&lt;TAB&gt;unit". The raw payload starts at byte 3, and its length is in
        /// byte 2.
        /// </summary>
        protected override string GetParsedParam(ProcessResponseData data)
        {
            object dataObj = null;
            var typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
            if (typeCode == TypeCode.String)
            {
                //десятичный код, соответствующий идентификатору прибора. 
                if (data.EquipTask.ReqParam.Format == FORMAT_DEVICE_IDENTIFIER)
                {
                    // Takes exactly the byte count the device declared, so trailing bytes after
                    // the payload are ignored.
                    var bytes = data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();

                    // The identifier is the second NUL-separated piece, so the payload must
                    // contain at least one NUL for index 1 to exist.
                    dataObj = Regex.Split(Encoding.Default.GetString(bytes), "\0")[1];
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_USER_SERIAL_NUMBER)
                {
                    // This format never reads the reply; it returns the serial number stored in
                    // the equipment definition.
                    dataObj = data.EquipTask.Equip.EquipDef.SerialNumber.Trim();
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_SERIAL_NUMBER_FUNC_17)
                {
                    var bytes = data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
                    var splitarr = Regex.Split(Encoding.Default.GetString(bytes), "\0");
                    // An empty third piece leaves the value null, which is then converted like any
                    // missing value.
                    if (splitarr[2] != "")
                    {
                        dataObj = splitarr[2];
                    }
                    else dataObj = null;
                }
            }
            else if (typeCode != TypeCode.Empty)
            {
                // Every numeric format copies the declared payload into temp, so the branch
                // indexes below must stay within that length.
                var byteLength = data.ResponseData[2];
                var temp = new byte[byteLength];
                Array.Copy(data.ResponseData, 3, temp, 0, byteLength);

                if (data.EquipTask.ReqParam.Format == 100)
                {
                    // Bytes arrive as minute, second, day, hour, year minus 2000, month; for
                    // example 30,0,15,8,24,6 gives 15 June of year 2024 at 08:30:00.
                    int year = temp[4] + 2000;
                    int month = temp[5];
                    int day = temp[2];
                    int hous = temp[3];
                    int minutes = temp[0];
                    int second = temp[1];

                    try
                    {
                        dataObj = new DateTime(year, month, day, hous, minutes, second);
                    }
                    catch
                    {
                        data.Error = ErrorEnum.EquipErrorRD002;
                    }
                }
                else if (data.EquipTask.ReqParam.Format == 102)
                {
                    ModBusRTUProtocol.SwapByte(temp, 1);
                    dataObj = GetFormattedLongFloat(temp, 0, false, 4);
                }
                //Текущая температура
                else if (data.EquipTask.ReqParam.Format == FORMAT_PRESENT_TEMPERATURE)
                {
                    ModBusRTUProtocol.SwapByte(temp, 1);
                    dataObj = BitConverter.ToUInt16(temp, 0);
                    // Scales a 16-bit reading linearly to 0–151: raw 32768 gives 32768*151/65535 ≈
                    // 75.5.
                    dataObj = (Double)((UInt16)dataObj) * 151 / 65535;
                }
                //Текущее давление(постоянное)
                else if (data.EquipTask.ReqParam.Format == FORMAT_PRESENT_PRESSURE_CONST)
                {
                    ModBusRTUProtocol.SwapByte(temp, 1);
                    dataObj = BitConverter.ToUInt16(temp, 0);
                    // Same linear scaling with a full scale of 1.6: raw 65535 gives 1.6.
                    dataObj = (Double)((UInt16)dataObj) * 1.6 / 65535;
                }
                else if (data.EquipTask.ReqParam.Format == FORMAT_PRESENT_PRESSURE_SETTING)
                {
                    // The UnitCode3 setting supplies the full-scale value; when it is blank no
                    // branch runs and dataObj stays null.
                    if (!data.EquipTask.Equip.EquipDef.Settings["UnitCode3"].IsNullOrWhiteSpace())
                    {
                        if (data.EquipTask.Equip.EquipDef.Settings["UnitCode3"].StringToDouble() != null)
                        {
                            // With UnitCode3 "2.5", raw 65535 gives 2.5 and raw 26214 gives about
                            // 1.0.
                            double unitCode = data.EquipTask.Equip.EquipDef.Settings["UnitCode3"].StringToDouble().Value;
                            ModBusRTUProtocol.SwapByte(temp, 1);
                            dataObj = BitConverter.ToUInt16(temp, 0);
                            dataObj = (Double)((UInt16)dataObj) * (unitCode) / 65535;
                        }
                        else
                        {
                            // A setting that does not parse as a number falls back to the 1.6 full
                            // scale.
                            ModBusRTUProtocol.SwapByte(temp, 1);
                            dataObj = BitConverter.ToUInt16(temp, 0);
                            dataObj = (Double)((UInt16)dataObj) * 1.6 / 65535;
                        }
                    }
                }
                //Код состояния прибора
                else if (data.EquipTask.ReqParam.Format == FORMAT_ERROR_STATUS)
                {
                    ModBusRTUProtocol.SwapByte(temp, 1);
                    dataObj = BitConverter.ToUInt32(temp, 0);
                }
                //Время наработки
                else if (data.EquipTask.ReqParam.Format == FORMAT_WORKTIME)
                {
                    ModBusRTUProtocol.SwapByte(temp, 1);
                    // Keeps only the low 24 bits, so 0x12345678 becomes 0x345678.
                    dataObj = BitConverter.ToUInt32(temp, 0) & 0x00FFFFFF;
                }
                //Номер расчетной схемы прибора
                else if (data.EquipTask.ReqParam.Format == FORMAT_MEASURE_SCHEME)
                {
                    // These single-byte values are read straight from the payload with no SwapByte
                    // call, so each depends on which byte of the register the device fills.
                    dataObj = temp[1];
                }
                //Температура холодной воды
                else if (data.EquipTask.ReqParam.Format == FORMAT_TEMPERATURE_COLD_WATER)
                {
                    // Tenths: a byte of 215 gives 21.5.
                    dataObj = temp[0] / (double)((double)10);
                }
                //Давление холодной воды
                else if (data.EquipTask.ReqParam.Format == FORMAT_PRESSURE_COLD_WATER)
                {
                    // Hundredths: a byte of 45 gives 0.45.
                    dataObj = temp[1] / (double)((double)100);
                }
                //Контракт (дни)
                else if (data.EquipTask.ReqParam.Format == FORMAT_CONTRACT_DAY)
                {
                    dataObj = temp[0];
                }
                //Контракт (часы)
                else if (data.EquipTask.ReqParam.Format == FORMAT_CONTRACT_HOUR)
                {
                    dataObj = temp[1];
                }
                //Любой целочисленный тип
                else
                {
                    ModBusRTUProtocol.SwapByte(temp, 1);
                    // Any other format is decoded generically from the raw type code after
                    // SwapByte.
                    dataObj = VspCommonHelper.GetRawDataValue(temp, 0, typeCode);
                }
            }

            var measureUnitInfo = GetMeasureUnitInfo(data);

            // Without a measure unit the reply is rejected with RD005 and an empty string is
            // returned, whatever was decoded.
            if (measureUnitInfo == null)
            {
                data.Error = ErrorEnum.EquipErrorRD005;
                return string.Empty;
            }

            return $"{ConvertDataValueToStrValue(dataObj, true)}\t{MeasureUnitHelper.MeasureUnitToString(measureUnitInfo)}";
        }

        protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
        {
            var fieldNames = new List<string>();
            // A structure request yields only field name strings, not a data row.
            if (IsGetArchiveStructure(data))
            {
                fieldNames = GetFieldNameStrings(data, true).ToList();
            }
            else
            {
                var data1 = new byte[4];
                // The first four payload bytes all being 0xFF marks an empty archive record.
                Array.Copy(data.ResponseData, 3, data1, 0, data1.Length);
                if (!data1.All(val => val == 0xFF))
                {
                    var timeStamp = data.EquipTask.TimeStampRow;
                    var timeStampFull = data.EquipTask.TableContractTime.ArchiveToContractStart(timeStamp);
                    var time = data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeStampFull);
                    // The row starts with its aligned time in Russian culture format, followed by
                    // one string per parsed field.
                    fieldNames.Add(time.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeStampFull));
                    fieldNames.AddRange(ParseArchive(data));
                }
                else
                {
                    // An empty record is keyed and filled the same way as the code-2 exception
                    // case in OnProcessResponse.
                    var timeStamp = data.EquipTask.TableContractTime.ArchiveToContractStart(data.EquipTask.TimeStampRow);
                    data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeStamp));
                    return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeStamp));
                }
            }
            return fieldNames;
        }

        private IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            var result = new List<string>();
            // Only fields with both a device data type and a storage definition take part.
            var tableFields = EquipTypeInfo.
                Tables[data.EquipTask.ReqParam.Id].Fields.
                Where(f => f.DataTypeRealDevice != null
                && f.StoreNatural != null);

            object dataObj = null;
            // The first qualifying field is skipped; its row slot is filled by the time string
            // that GetParsedArchive adds.
            foreach (var field in tableFields.Skip(1))
            {
                if (field.DataTypeRealDevice != null && field.StoreNatural != null)
                {
                    var typeCode = Type.GetTypeCode(field.DataTypeRealDevice.Type);
                    //Empty если это технологические поля прибора (они не пишутся в итоговую таблицу)
                    if (typeCode != TypeCode.Empty)
                    {
                        var byteLength = field.DataTypeRealDevice.Size;
                        var temp = new byte[byteLength];
                        // Offset is absolute within ResponseData, counting the header bytes, so it
                        // must include the three-byte prefix.
                        Array.Copy(data.ResponseData, field.DataTypeRealDevice.Offset, temp, 0, byteLength);

                        // Single bytes are used as they are; every wider type goes through
                        // SwapByte before decoding.
                        if (typeCode != TypeCode.Byte)
                        {
                            temp = ModBusRTUProtocol.SwapByte(temp, 1);
                        }

                        dataObj = VspCommonHelper.GetRawDataValue(temp, 0, typeCode);
                    }

                    // One string is added for each qualifying field, so the column count matches
                    // the filtered field list minus the first.
                    result.Add(ConvertDataValueToStrValue(dataObj, true));
                }
            }

            return result;
        }
    }
}
